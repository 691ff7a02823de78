using System.ServiceModel;

namespace KactusDiscovery
{
    //Canal de sesion hacia el servidor de aplicaciones: valueA es el host y valueB el puerto; seguridad de transporte de NetTcpBinding
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress v_direccion = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(), v_direccion).CreateChannel();
        }
    }
}
