using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to the application server at
    /// net.tcp://{serverAddress}/{serviceName}, where serverAddress is the server's host:port.
    /// net.tcp gives the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string serverAddress, string serviceName)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + serverAddress + "/" + serviceName));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
