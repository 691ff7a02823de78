using System.ServiceModel;

namespace KactusDiscovery
{
    //Canal de sesion hacia el servidor de aplicaciones: valueA es el host y valueB el puerto
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress v_direccion = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), v_direccion).CreateChannel();
        }
    }
}
