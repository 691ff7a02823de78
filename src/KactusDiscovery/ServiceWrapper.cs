using System.ServiceModel;

namespace KactusDiscovery
{
    //Canal de sesion hacia el servidor de aplicaciones; seguridad de transporte de NetTcpBinding
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string p_servidor, string p_puerto)
        {
            EndpointAddress v_direccion = new EndpointAddress("net.tcp://" + p_servidor + ":" + p_puerto + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(), v_direccion).CreateChannel();
        }
    }
}
