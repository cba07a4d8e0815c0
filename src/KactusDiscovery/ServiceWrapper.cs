using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a sessionful WCF client channel of contract T to the application server at host
    /// valueA, port valueB: net.tcp without security, at the path named after the contract.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
