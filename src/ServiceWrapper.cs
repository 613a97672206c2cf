using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a WCF session channel of contract T to the server at net.tcp://{valueA}:{valueB}/,
    /// where valueA is the host and valueB the TCP port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/"));
            Channel = factory.CreateChannel();
        }

        /// <summary>
        /// The channel; it also implements IClientChannel, so it can be closed or aborted.
        /// </summary>
        public T Channel { get; private set; }
    }
}
