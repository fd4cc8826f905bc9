using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to the application server at net.tcp://{valueA}/{valueB}, where
    /// valueA is the server's host:port and valueB the service's name. net.tcp gives the session
    /// that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
