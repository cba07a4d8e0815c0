/*
 * Lets COM clients call a WCF service through one session channel held in a field, forwarding
 * every IAppServerBridge and Midas.IAppServer method to the matching operation. Set_Appserver must
 * run first to build the channel. ProgramLogin keeps its input so that InicializaServer can
 * rebuild the channel and replay the login before some methods retry once after a communication or
 * timeout error. Methods differ in which errors lead to a reconnect and which become the
 * inactivity message. Every error that is not retried is rethrown as a COMException, so COM
 * callers get an HRESULT failure, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;

using KNmGrutuBD.ServiceReference;
using KactusDiscovery;

using System.ServiceModel;

namespace KNmGrutuBD
{
    [ComVisible(true)]
    [Guid("9E98CEF1-5A5A-40FD-A3AF-0B507DA3A6FF")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmGrutuBD.KNmGrutu")]

    public class KNmGrutu : IAppServerBridge, Midas.IAppServer, IDisposable
    {


        #region Propiedades

        /// <summary>
        /// WCF channel proxy, null until Set_Appserver runs, so any call made before that fails
        /// with a NullReferenceException wrapped as a COMException. It is cast to IClientChannel
        /// for Abort, Close and State, so the object behind it must implement that interface.
        /// </summary>
        private IKNmGrutuWCF com;

        /// <summary>
        /// Text sent in place of the exception message when a method reports a lost connection or
        /// timeout as expired inactivity instead of reconnecting.
        /// </summary>
        string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Login input saved by ProgramLogin; InicializaServer replays it after the channel is
        /// rebuilt, so a reconnect before any login sends null.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Out buffers for the replayed login; nothing else reads them, so the caller's own out
        /// values stay untouched during a reconnect.
        /// </summary>
        object g_data_out;
        string g_Txterror;

        /// <summary>
        /// Endpoint arguments kept by Set_Appserver so InicializaServer can rebuild the channel
        /// without the caller.
        /// </summary>
        string g_host;
        string g_port;

        /// <summary>
        /// Applies a delta through the service and retries once after reconnecting on either a
        /// communication error or a timeout.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object tempObj; 

            // FaultException derives from CommunicationException, so its handler must stay first;
            // otherwise a server-side fault would trigger a reconnect and retry instead of being
            // reported.
            try
            {
                tempObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so the COM caller receives a null
                // variant rather than an empty one.
                if (tempObj == null) {
                    return DBNull.Value;
                }
                return tempObj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // The retried call runs outside any handler, so a second failure reaches the
                // caller as its original exception type, not as a COMException.
                InicializaServer();
                tempObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (tempObj == null) {
                    return DBNull.Value;
                }
                return tempObj;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                tempObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (tempObj == null) {
                    return DBNull.Value;
                }
                return tempObj;
            }

            catch (Exception ex)
            {
                // Type name and message are joined with no separator, e.g.
                // "System.InvalidCastException" followed directly by the message text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Adapts COM variants to the service's typed signature before fetching records, with the
        /// same one-time reconnect on communication or timeout errors as AS_ApplyUpdates.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null) {
                CommandText  = "";
            }
            // DBNull is turned into "" here and then wrapped below, so a missing Params value
            // reaches the service as object[] { "" }.
            if (Params is DBNull) {
                Params = "";
            }

            object[] tempParams;
            // The service takes object[]: an array passes through as is, and any single value is
            // wrapped, e.g. 5 becomes object[] { 5 }.
            if (Params is object[]) {
                tempParams = (object[])Params;
            }
            else {
                tempParams = new object[1];
                tempParams[0] = Params;
            }
            object tempObj; 

            try 
            {
                tempObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tempParams, ref OwnerData);
                // On success the caller's Params is always set to "", so values the service wrote
                // back into tempParams are not returned through the ref argument.
                Params = "";
                return tempObj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                tempObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tempParams, ref OwnerData);
                Params = "";
                return tempObj;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                tempObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tempParams, ref OwnerData);
                Params = "";
                return tempObj;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }                    
        }

        /// <summary>
        /// Sends a data request, reconnecting and retrying once only on communication errors.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] tempParams;
            // Any non-DBNull value must already be an object[]. This cast sits before the try, so
            // its InvalidCastException reaches the caller unwrapped.
            if (!(Data is DBNull)) {
                tempParams = (object[])Data;
            }
            else {
                tempParams = new object[1];
                tempParams[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, tempParams);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, tempParams);
            }
            catch (TimeoutException tex)
            {
                // A timeout is not retried here; it is reported as expired inactivity, prefixed by
                // the exception type name.
                throw new COMException(tex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same error policy as AS_DataRequest: reconnect and retry once on communication errors,
        /// inactivity message on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + InactivityMessage);
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + InactivityMessage);
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// No reconnect is attempted: communication errors pass on their own message, and timeouts
        /// become the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's result code and output. InicializaServer treats a code of 1 as a
        /// failed login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            object[] tempResult;
            try
            {
                // Saved before the call so that a later reconnect can replay the same login, even
                // if this attempt fails.
                g_data_in = p_data_in;
                // The cast requires p_data_in to be an object[]; any other value ends in the
                // generic handler as a COMException.
                int r = com.ProgramLogin((object[])p_data_in, out tempResult, out p_txtError);
                p_data_out = tempResult;
                return r;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // Connection and timeout errors are not thrown: the method returns 0 with the
                // boxed integer 0 as output and the exception message as error text.
                p_data_out = 0;
                p_txtError = cex.Message;                
                return 0;
            }
            catch (TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 0;                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Inicializa el server WCF.
        /// </summary>

        private void InicializaServer() {
            // Rebuilds the channel from the stored endpoint, aborting the old one, before the
            // session is restored.
            Set_Appserver(g_host, g_port);
            // Login replay is needed because the service contract requires a session, so the new
            // channel starts without the earlier login. A code of 1 stops the caller's retry with
            // the service's error text.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) {
                throw new COMException(g_Txterror);
            }
        }

        public KNmGrutu()
        {            
        }

        /// <summary>
        /// Stores the endpoint arguments and replaces the channel. The previous channel, often
        /// faulted when a reconnect gets here, is aborted first so its connection is released.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {

            // Kept before the channel is created so that InicializaServer reuses exactly these
            // values.
            g_host = host;
            g_port = port;

            if (com != null) {
                ((IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<IKNmGrutuWCF>(host, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the channel; if Set_Appserver never ran there is nothing to release.
        /// </summary>
        public void Dispose()
        {


            if (com != null)
            {
                // Close on a faulted WCF channel throws, so a faulted channel is aborted and a
                // healthy one is closed gracefully.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }


        #region Procedimientos y Metodos Basicos

        /// <summary>
        /// Calls the general-purpose service operation. There is no reconnect: lost connections and
        /// timeouts are reported as expired inactivity.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] tempParams;
            // A DBNull input is sent as object[] { "" }; any other value must be an object[] or
            // the cast fails before the try.
            if (pDataIN is DBNull) {
                tempParams = new object[1];
                tempParams[0] = "";
            }
            else {
                tempParams = (object[])pDataIN;
            }
            try
            {
                object[] data_out_con;
                int r = com.Generic(tempParams, out data_out_con);
                pDataOUT = data_out_con;
                return r;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // Unlike the AS_ methods above, a communication error is not retried, so the
                // caller must call Set_Appserver and log in again.
                throw new COMException(cex.GetType().FullName+InactivityMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName+InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// From here on, messages put two spaces between the type name and the text, e.g.
        /// "System.TimeoutException  " followed by the inactivity message.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]; the service's output array is handed back unchanged as
        /// the out value.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] data_out_path;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out data_out_path);
                pDataOUT = data_out_path;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName+"  "+InactivityMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName+"  "+InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName+"  "+ex.Message);
            }
        }

        /// <summary>
        /// Casts the input to object[] and returns the service's integer result, with the same
        /// no-retry policy as Generic.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName+"  "+InactivityMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Casts the input to object[] and forwards it; nothing is returned, and errors follow the
        /// same no-retry policy as Generic.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Runs a statement through the service and returns its code, output array and error text,
        /// retrying once after a reconnect on communication or timeout errors.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] data_out_sql;
            int r;

            try
            {
                r = com.EjecutarSQL((object[])pDataIN, out data_out_sql, out pStError);
                pDataOUT = data_out_sql;
                return r;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // The retry recasts pDataIN and runs outside any handler, so a failure during the
                // reconnect or the second call reaches the caller unwrapped.
                InicializaServer();
                r = com.EjecutarSQL((object[])pDataIN, out data_out_sql, out pStError);
                pDataOUT = data_out_sql;
                return r;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                r = com.EjecutarSQL((object[])pDataIN, out data_out_sql, out pStError);
                pDataOUT = data_out_sql;
                return r;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName+"  "+ex.Message);
            }
        }


        #endregion
    }
}
