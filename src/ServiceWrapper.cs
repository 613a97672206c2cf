using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a WCF session channel of contract T to the server at net.tcp://{host}:{port}/.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string host, string port)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + host + ":" + port + "/"));
            Channel = factory.CreateChannel();
        }

        /// <summary>
        /// The channel; it also implements IClientChannel, so it can be closed or aborted.
        /// </summary>
        public T Channel { get; private set; }
    }
}
