// Stand-in for the application server, which is not to be had: it hosts IKNmPasriWCF on
// net.tcp://localhost:PORT/IKNmPasriWCF with one KNmPasriWCF instance per session, so that the
// library's code runs end to end. Usage: mono KNmPasriWCF.exe PORT [PROVIDER...]
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Xml;
using KNmPasriBD.ServiceReference;

namespace KNmPasriWCF
{
    class Program
    {
        static void Main(string[] args)
        {
            KNmPasriWCF.Proveedores = new List<string>(args).GetRange(1, args.Length - 1);

            ServiceHost host = new ServiceHost(typeof(KNmPasriWCF));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmPasriWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + args[0] + "/IKNmPasriWCF");

            // Mono ignores [ServiceKnownType] on operations: each serializer is told of object[] here.
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new SerializadorConArreglos(operation));
            }
            host.Description.Behaviors.Add(new ManejadorDeFallas());
            host.Open();

            Console.WriteLine("KNmPasriWCF escuchando en " + endpoint.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    class SerializadorConArreglos : DataContractSerializerOperationBehavior
    {
        public SerializadorConArreglos(OperationDescription operation) : base(operation) { }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, new List<Type>(knownTypes) { typeof(object[]) });
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, new List<Type>(knownTypes) { typeof(object[]) });
        }
    }

    // Mono's own fault replies carry no RelatesTo, which the .NET client does not accept as a reply:
    // the fault is built here, with the error's message as its reason.
    class ManejadorDeFallas : IErrorHandler, IServiceBehavior
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            MessageFault falla = MessageFault.CreateFault(new FaultCode("Sender"), new FaultReason(error.Message));
            fault = Message.CreateMessage(version, falla, "http://www.w3.org/2005/08/addressing/soap/fault");
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) { }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
                dispatcher.ErrorHandlers.Add(this);
        }

        public void Validate(ServiceDescription description, ServiceHostBase host) { }
    }
}
