// Stand-in for the application server, which is not part of this project: it hosts
// AppServerService over net.tcp on 127.0.0.1 at the port given as the first argument.
using System;
using System.ServiceModel;

using KNmGrutuBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKNmGrutuWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + port + "/IKNmGrutuWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Start(int.Parse(args[0]));
            Console.WriteLine("Stand-in application server listening on " + host.Description.Endpoints[0].Address + "; Enter ends it.");
            Console.ReadLine();
            host.Close();
        }
    }
}
