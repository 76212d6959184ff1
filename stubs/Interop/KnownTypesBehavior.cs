// Part of the stand-ins (see README.md): Mono's WCF takes an operation's [ServiceKnownType] only on
// the async path, so this serializer behaviour hands the operation's known types to every
// serializer it makes. The client wrapper and the stand-in server apply it to their contracts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        private readonly Type[] known;

        private KnownTypesBehavior(OperationDescription operation) : base(operation)
        {
            known = operation.SyncMethod.GetCustomAttributes(typeof(ServiceKnownTypeAttribute), true)
                .Cast<ServiceKnownTypeAttribute>().Select(a => a.Type).ToArray();
        }

        public static void Apply(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesBehavior(operation));
            }
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, knownTypes.Concat(known).ToList());
        }
    }
}
