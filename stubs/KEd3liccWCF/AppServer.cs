// Plain stand-in for the application server, which can't be had here. It hosts the existing
// contract IKEd3liccWCF at net.tcp://localhost:PORT/IKEd3liccWCF, one instance per session,
// prints a line for each call it receives and answers from what it received.
// Usage: mono KEd3liccWCF.exe PORT [PROVIDER...]
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KEd3liccBD.ServiceReference;

namespace KEd3liccWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKEd3liccWCF
    {
        private static string[] providers = new string[0];
        private string user;

        public static void Main(string[] args)
        {
            ServiceHost host = Open(int.Parse(args[0]), args.Skip(1).ToArray());
            Console.WriteLine("Listening at " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(int port, string[] providerNames)
        {
            providers = providerNames;
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKEd3liccWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IKEd3liccWCF");
            host.Open();
            return host;
        }

        private static string Show(params object[] values)
        {
            if (values == null)
            {
                return "null";
            }
            return string.Join(", ", values.Select(v => v == null ? "null" : v is object[] ? "{" + Show((object[])v) + "}" : Convert.ToString(v)));
        }

        // Prints the call, then refuses it unless the session has logged in.
        private void Received(string operation, params object[] args)
        {
            Console.WriteLine(operation + " user=" + user + " " + Show(args));
            if (user == null)
            {
                throw new FaultException(operation + ": the session has not logged in");
            }
        }

        private void ReceivedForProvider(string operation, string providerName, params object[] args)
        {
            Received(operation, new object[] { providerName }.Concat(args).ToArray());
            if (!providers.Contains(providerName))
            {
                throw new FaultException(operation + ": unknown provider " + providerName);
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + Show(pDataIN));
            string name = Convert.ToString(pDataIN == null ? null : pDataIN.FirstOrDefault());
            if (name == "")
            {
                pDataOUT = null;
                pStError = "ProgramLogin: no user given";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ReceivedForProvider("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ReceivedForProvider("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return Show(ProviderName, CommandText, Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ReceivedForProvider("AS_DataRequest", ProviderName, (object)Data);
            return Show(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Received("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ReceivedForProvider("AS_GetParams", ProviderName, OwnerData);
            return Show(ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ReceivedForProvider("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Show(ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ReceivedForProvider("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Received("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Received("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Received("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Received("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)("/" + pStTipUsua + "/" + pStCodUsua + "/" + p + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Received("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Received("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Received("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
