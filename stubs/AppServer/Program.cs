// Stand-in for the Kactus application server: hosts ServidorKactus until Enter is pressed.
using System;
using System.ServiceModel;

namespace AppServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServiceHost v_host = ServidorKactus.Abrir(int.Parse(args[0]));
            Console.WriteLine("Servidor de aplicaciones (stand-in) en " + v_host.Description.Endpoints[0].Address + "; Enter para terminar");
            Console.ReadLine();
            v_host.Close();
        }
    }
}
