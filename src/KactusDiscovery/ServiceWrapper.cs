using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal WCF hacia el servidor de aplicaciones: valueA es el host y valueB el puerto.
    /// net.tcp da las sesiones que el contrato requiere; la direccion termina en el nombre del
    /// contrato, por ejemplo net.tcp://host:port/IKNmPasriWCF.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String valueA, String valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);

            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
