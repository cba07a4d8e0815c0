using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a sessionful WCF client channel of contract T to the application server at the given
    /// host and port: net.tcp without security, at the path named after the contract.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
