// Stand-in for the service discovery library's ServiceWrapper<T>, which no package registry serves:
// it opens a net.tcp channel to the application server, with the constructor and Channel that
// KGnFlujo uses and nothing else.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        /// <param name="valueA">The application server's host:port.</param>
        /// <param name="valueB">The service's name on that server.</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            KnownTypesBehavior.Apply(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
