/*
 * Exposes a WCF service channel to COM clients through a COM-visible class that also implements
 * IAppServer. Set_Appserver must run first, because it saves the two connection values and opens
 * the channel that every other method uses. ProgramLogin saves its input so the login can be
 * replayed later. Each method turns COM-style arguments such as DBNull or a single value into the
 * object[] shapes the service contract expects, then forwards the call. Service faults come back
 * as COMException. On communication or timeout errors, some methods rebuild the channel through
 * InicializaServer and retry once, while the rest only report the error.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using kdn = KactusDiscovery.ServiceWrapper<KGnFlujoBD.ServiceReference.IKGnFlujoWCF>;

namespace KGnFlujoBD
{
    [ComVisible(true)]
    [Guid("CAB8E62D-F522-4F0B-87E4-6CC4BB287AB9")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KGnFlujoBD.KGnFlujo")]
    public class KGnFlujo : IKGnFlujo, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Appended to the exception type name when a communication or timeout error is reported
        /// instead of retried. It tells the user the inactivity time has passed and asks them to
        /// log in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        //Variable como instancia de la referencia al WebService
        private KGnFlujoBD.ServiceReference.IKGnFlujoWCF com;
        //Variables de uso del log in
        private object g_data_in;
        /// <summary>
        /// These receive the output and error text of the re-login done by InicializaServer, which
        /// replays the input ProgramLogin stored in g_data_in.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        //Variables de uso de SetAppServer
        private string g_valueA;
        /// <summary>
        /// Together with g_valueA, holds the last arguments given to Set_Appserver, so
        /// InicializaServer can rebuild the channel with the same values.
        /// </summary>
        private string g_valueB;

        #region Metodos Appserver
        /// <summary>
        /// A null result from the service is returned as DBNull.Value rather than a null reference.
        /// On a communication or timeout error the channel is rebuilt, the login is replayed, and
        /// the call is repeated once with the same arguments.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (val == null) return System.DBNull.Value;
                else return val;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // before the CommunicationException one. Otherwise service faults would trigger a
                // reconnect instead of being reported.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // An exception thrown by this retry is not caught by the sibling handlers, so it
                // reaches the caller as is, not wrapped in a COMException.
                object val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (val == null) return System.DBNull.Value;
                else return val;
            }
            catch (System.TimeoutException)
            {
                // TimeoutException is not a CommunicationException, so it needs its own handler to
                // get the same reconnect and retry.
                InicializaServer();
                object val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (val == null) return System.DBNull.Value;
                else return val;
            }
            catch (Exception e)
            {
                // The full type name is joined to the message with no separator. For example,
                // "System.InvalidCastException" is followed directly by the cast message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Before forwarding, a null CommandText becomes an empty string and Params is reshaped
        /// into the object[] the contract requires. Communication and timeout errors both reconnect
        /// and retry once.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            // DBNull parameters become an empty string, which the next step wraps, so DBNull ends
            // up as new object[] { "" }.
            if (Params is System.DBNull) Params = "";
            object[] pm = null;

            // An incoming object[] is passed as is. Any other value is wrapped in a one-element
            // array: for example 5 becomes new object[] { 5 }, and null becomes new object[] {
            // null }.
            if (Params is object[] && !(Params is System.DBNull)) pm = (object[])Params;
            else
            {
                pm = new object[1];
                pm[0] = Params;
            }

            try
            {
                object val = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pm, ref OwnerData);
                // The ref parameter is overwritten with an empty string, so the caller never gets
                // back any values the service wrote into pm.
                Params = "";
                return val;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object val = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pm, ref OwnerData);
                Params = "";
                return val;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object val = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pm, ref OwnerData);
                Params = "";
                return val;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// DBNull becomes new object[] { "" }, and a null Data casts to a null array. The cast sits
        /// before the try block, so a value that is neither DBNull nor object[] raises
        /// InvalidCastException straight to the caller.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pDataIn = null;
            if (!(Data is System.DBNull)) pDataIn = (object[])Data;
            else
            {
                pDataIn = new object[1];
                pDataIn[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, pDataIn);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pDataIn);
            }
            catch (System.TimeoutException e)
            {
                // Unlike a communication error, a timeout is not retried here. The caller gets the
                // type name followed by the inactivity text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Only communication errors lead to a reconnect and one retry. Timeouts and other errors
        /// become COMExceptions.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Follows the same error handling as AS_GetProviderNames. OwnerData is passed by ref to
        /// the service and back to the caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Row goes to the service as a plain object, without the object[] reshaping that other
        /// methods apply to their inputs.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// This is the only IAppServer method here with no reconnect. Communication errors are
        /// rethrown with their own message rather than the inactivity text, and Params is sent
        /// exactly as received.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        /// <summary>
        /// Creates no channel. Until Set_Appserver is called, com is null, and any forwarding call
        /// fails with a NullReferenceException that the general handlers report as a COMException.
        /// </summary>
        public KGnFlujo()
        {

        }

        #region Funcion utilitaria inicializar server
        /// <summary>
        /// Rebuilds the channel from the values saved by the last Set_Appserver and replays the
        /// last ProgramLogin input, refreshing g_data_out and g_Txterror. Only a result of 1 is
        /// thrown as a failed login, using the returned text. Any other result, including the 0
        /// that ProgramLogin returns after a communication or timeout error, lets the caller go on
        /// to its retry.
        /// </summary>
        private void InicializaServer()
        {
            // Calling Set_Appserver again aborts the current channel before replacing it, and
            // saves the same values again.
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Each call makes a new channel through the discovery wrapper. The old channel is aborted
        /// first, since after a dropped connection it can no longer be closed cleanly.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Saved before the channel is built, so InicializaServer can repeat this exact call
            // later.
            g_valueA = valueA;
            g_valueB = valueB;

            if (com != null) ((IClientChannel)com).Abort();
            // Dispose and the line above both cast this channel to IClientChannel, so the
            // wrapper's Channel must be a WCF proxy that implements that interface.
            com = new kdn(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Communication and timeout errors do not throw here. They return 0 with the error text in
        /// p_txtError and a boxed integer 0, not an array, in p_data_out.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so InicializaServer replays this input even when the
                // login itself fails.
                g_data_in = p_data_in;
                // A non-array input raises InvalidCastException, which the last handler reports
                // with its message only, without the type name.
                object[] pArr = (object[])p_data_in;
                object[] pArrOUT = null;
                int result = com.ProgramLogin(pArr, out pArrOUT, out p_txtError);
                p_data_out = pArrOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// DBNull input becomes new object[] { "" }. Any other value is cast before the try block,
        /// so a non-array value raises InvalidCastException directly. Communication and timeout
        /// errors are not retried, and both report the type name followed by the inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDI;
            if (pDataIN is System.DBNull)
            {
                pDI = new object[1];
                pDI[0] = "";

            }
            else pDI = (object[])pDataIN;
            try
            {
                object[] arrOUT = null;
                int result = com.Generic(pDI, out arrOUT);
                pDataOUT = arrOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Returns the service's DateTime unchanged and never reconnects. From here on, messages
        /// put two spaces between the type name and the text.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Follows the same no-retry error handling as BuscarFechaServidor. The program code string
        /// is forwarded unchanged.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The cast sits inside the try block, so a non-array pArrPrograma is reported as a
        /// COMException carrying the InvalidCastException type name. pDataOUT is assigned only on
        /// success, which the compiler allows because every failure path throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pArrProgramaL = (object[])pArrPrograma;
                object[] pArrProgramaOut = null;
                com.BuscarPathProgramaArreglo(pArrProgramaL, pStParams, pStTipUsua, pStCodUsua, out pArrProgramaOut);
                pDataOUT = pArrProgramaOut;
            }
           catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged. A null pDataIN casts to a null array and
        /// is sent as null.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pArrPath = (object[])pDataIN;
                return com.GenerarRMT(pArrPath);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Forwards the array and returns nothing. Errors follow the two-space COMException format
        /// without any reconnect.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pArrProgramaL = (object[])pDataIN;
                com.AsignaEmpresa(pArrProgramaL);
            }
             catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, this reconnects and retries once on communication or timeout
        /// errors. Each retry casts pDataIN again because the try block's locals are out of scope
        /// in the handlers.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pArrProgramaL = (object[])pDataIN;
                object[] pArrProgramaOut = null;
                int result = com.EjecutarSQL(pArrProgramaL, out pArrProgramaOut, out pStError);
                pDataOUT = pArrProgramaOut;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pArrProgramaL = (object[])pDataIN;
                object[] pArrProgramaOut = null;
                int result = com.EjecutarSQL(pArrProgramaL, out pArrProgramaOut, out pStError);
                pDataOUT = pArrProgramaOut;
                return result;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] pArrProgramaL = (object[])pDataIN;
                object[] pArrProgramaOut = null;
                int result = com.EjecutarSQL(pArrProgramaL, out pArrProgramaOut, out pStError);
                pDataOUT = pArrProgramaOut;
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// A faulted WCF channel throws on Close, so it is aborted instead. Channels replaced by
        /// Set_Appserver were already aborted there.
        /// </summary>
        public void Dispose()
        {
            // Nothing is released when Set_Appserver was never called.
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    // Close is attempted only on a channel that is not faulted, but it can still
                    // throw, for example on a timeout. Such an exception leaves Dispose unhandled.
                    channel.Close();
                }
            }
        }
    }
}
