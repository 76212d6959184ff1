// Stand-in for the remote application server behind IKGnFlujoWCF. The real server holds business
// logic and a database and is not rebuilt: this one keeps everything in memory, runs no SQL, and
// computes each answer from the call's input and its own state, writing one line per call served.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KGnFlujoBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class FlujoService : IKGnFlujoWCF
    {
        private class Provider
        {
            public readonly List<object[]> Rows = new List<object[]>();
            public object Params;
        }

        // Shared by all sessions; guarded by locking the dictionary.
        private static readonly Dictionary<string, Provider> providers = new Dictionary<string, Provider>();
        private string user;
        private string company = "";

        private static void Log(string call, params object[] args)
        {
            Console.WriteLine(call + "(" + string.Join(", ", args.Select(Show)) + ")");
        }

        private static string Show(object value)
        {
            object[] array = value as object[];
            return array == null ? Convert.ToString(value) : "[" + string.Join(", ", array.Select(Show)) + "]";
        }

        private static Provider Find(string name)
        {
            Provider provider;
            if (!providers.TryGetValue(name ?? "", out provider))
                throw new FaultException("El proveedor '" + name + "' no existe");
            return provider;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta);
            lock (providers)
            {
                Provider provider;
                if (!providers.TryGetValue(ProviderName, out provider))
                    providers[ProviderName] = provider = new Provider();
                provider.Rows.AddRange(((object[])Delta).Cast<object[]>());
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, CommandText, Params);
            lock (providers)
            {
                object[] rows = Find(ProviderName).Rows.Take(Count < 0 ? int.MaxValue : Count).ToArray<object>();
                RecsOut = rows.Length;
                return new object[] { rows, Params };
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            lock (providers)
            {
                Find(ProviderName);
                return new object[] { Data.Length, Data };
            }
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            // The contract gives this operation no known types, so the names travel as one text.
            lock (providers) return string.Join(",", providers.Keys.OrderBy(k => k));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName);
            lock (providers) return Find(ProviderName).Params;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType);
            object key = ((object[])Row)[0];
            lock (providers) return Find(ProviderName).Rows.FirstOrDefault(r => Equals(r[0], key));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params);
            lock (providers) Find(ProviderName).Params = new object[] { CommandText, Params };
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = pDataIN.FirstOrDefault() as string;
            Log("ProgramLogin", login);
            if (string.IsNullOrEmpty(login))
            {
                pDataOUT = null;
                pStError = "Usuario no valido: el usuario esta vacio";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user, "Bienvenido " + user, pDataIN.Length };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", pDataIN);
            pDataOUT = new object[] { user, company, pDataIN };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + ".exe " + pStParams).Trim()).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", pDataIN);
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", pDataIN);
            string statement = pDataIN.FirstOrDefault() as string;
            pDataOUT = new object[] { statement, pDataIN.Length - 1, company };
            pStError = string.IsNullOrWhiteSpace(statement) ? "La sentencia SQL esta vacia" : "";
            return pStError.Length == 0 ? 0 : 1;
        }
    }
}
