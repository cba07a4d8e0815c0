// Stand-in for the application server's service, not the real one: it keeps no database and
// answers from its input and its session (the logged-in user, the company and the data packets
// applied under each provider's name).
using System;
using System.Collections.Generic;
using System.ServiceModel;

using KNmGrutuBD.ServiceReference;

namespace AppServer
{
    // Mono sends a FaultException's own message only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKNmGrutuWCF
    {
        string user;
        string company = "";
        readonly Dictionary<string, object> packets = new Dictionary<string, object>();

        static string Item(object[] data, int index)
        {
            return data != null && data.Length > index && data[index] != null ? data[index].ToString() : "";
        }

        void RequireLogin()
        {
            if (user == null)
            {
                throw new FaultException("The session has not logged in");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = Item(pDataIN, 0);
            if (name == "" || Item(pDataIN, 1) == "")
            {
                pDataOUT = new object[0];
                pStError = "User and password are required";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            RequireLogin();
            company = Item(pDataIN, 0);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            RequireLogin();
            packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RequireLogin();
            object packet;
            if (!packets.TryGetValue(ProviderName, out packet))
            {
                throw new FaultException("Unknown provider " + ProviderName);
            }
            RecsOut = 1;
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            RequireLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            RequireLogin();
            return string.Join(",", packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            RequireLogin();
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            RequireLogin();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            RequireLogin();
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            RequireLogin();
            pDataOUT = new object[] { user, company, pDataIN.Length };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            RequireLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            RequireLogin();
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("A program code is required");
            }
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            RequireLogin();
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = company + "/" + pStTipUsua + "/" + pStCodUsua + "/" + pArrPrograma[i] + "?" + pStParams;
            }
        }

        public int GenerarRMT(object[] pDataIN)
        {
            RequireLogin();
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            RequireLogin();
            string statement = Item(pDataIN, 0);
            if (statement == "")
            {
                pDataOUT = new object[0];
                pStError = "An empty statement cannot be run";
                return 1;
            }
            pDataOUT = new object[] { statement, company };
            pStError = "";
            return 0;
        }
    }
}
