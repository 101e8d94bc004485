using System.ServiceModel;
namespace KactusDiscovery
{
    // Builds the WCF channel to the Kactus application server: valueA is its host, valueB its port.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
        }
    }
}
