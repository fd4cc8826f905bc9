/*
 * Exposes a WCF session service to COM clients. A COM-creatable class implements the Midas
 * IAppServer calls and a set of extra operations, and forwards each one to a channel built from a
 * server address and service name. Set_Appserver must run first, because it creates the channel
 * that the forwarding methods use. ProgramLogin keeps its input so that a lost connection can be
 * rebuilt and the login replayed. Service faults and other errors are rethrown as COMException.
 * Some methods reconnect and retry once after a lost connection, and a few also after a timeout;
 * the rest report an inactivity message instead.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;
namespace KNmRdayaBD
{
    /// <summary>
    /// The fixed GUID gives COM clients a stable interface identity across registrations; its
    /// Object parameters carry COM arrays that the class casts to object[] before forwarding them.
    /// </summary>
    [ComVisible(true), Guid("6F5F888D-B65B-4ACF-82E4-0D022D8C6BFE")]

    public interface IAppServerBridge
    {
        #region Functions
        /// <summary>
        /// Must be the first call: it builds the channel that every other member forwards to, and
        /// its arguments are kept for later reconnects.
        /// </summary>
        void Set_Appserver(string serverAddress, string serviceName);
        /// <summary>
        /// During a reconnect the class treats a result of 1 as a failed login; after a
        /// communication failure or timeout it returns 0 with the error text instead of throwing.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT); 
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
        #endregion
    }
    /// <summary>
    /// The ProgId lets COM clients create the class by name, and AutoDual also exposes its public
    /// members through a class interface generated from the class itself.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), Guid("11490B2E-A212-41D5-806A-90DE9FBFEB44"), ProgId("KNmRdayaBD.KNmRdaya")]
    public class KNmRdaya : Midas.IAppServer, IAppServerBridge, IDisposable
    {
        /// <summary>
        /// WCF client channel that every call forwards to; it is null until Set_Appserver runs, and
        /// it is cast to IClientChannel to abort or close it.
        /// </summary>
        private ServiceReference.IKNmRdayaWCF com;
        /// <summary>
        /// Reported after the exception type name when a call times out or loses its connection and
        /// is not retried.
        /// </summary>
        String InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last login input, stored by ProgramLogin and replayed by InicializaServer when a
        /// connection is rebuilt.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Error text from a replayed login, used as the message of the COMException thrown when
        /// that login returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Connection target kept by Set_Appserver so that InicializaServer can rebuild the channel
        /// to the same place.
        /// </summary>
        private string g_serverAddress;
        private string g_serviceName;

        /// <summary>
        /// COM activation uses this parameterless constructor, so the object starts with no channel
        /// until Set_Appserver is called.
        /// </summary>
        public KNmRdaya()
        {

        }
        /// <summary>
        /// Rebuilds the channel and replays the stored login so that a retried call runs in a new
        /// session. It throws only when the login returns 1; a login that cannot reach the server
        /// returns 0, so the caller goes on to its retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_serverAddress, g_serviceName);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        public void Set_Appserver(string serverAddress, string serviceName)
        {

            g_serverAddress = serverAddress;
            g_serviceName = serviceName;

            // A reconnect replaces a channel whose session is lost, so the old one is aborted.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<ServiceReference.IKNmRdayaWCF>(serverAddress, serviceName).Channel;
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so it must stay caught first;
            // otherwise a fault reported by the service would be taken as a lost connection and
            // the call retried.
            try
            {
                object dataOut = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop hands to the client
                // as a null variant rather than an empty one.
                return (dataOut == null ? DBNull.Value : dataOut);
            }
            catch (FaultException ex)
            {
                // A service fault carries its own message, which is passed on without the type
                // name.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats the call once. An exception from the repeat leaves the
                // method unwrapped, because the catch clauses after this one do not cover code
                // inside a catch block.
                InicializaServer();
                object dataOut = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (dataOut == null ? DBNull.Value : dataOut);
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var dataOut = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (dataOut == null ? DBNull.Value : dataOut);
            }
            catch (Exception ex)
            {
                // The type name is joined to the message with no separator, so a cast error reads
                // System.InvalidCastException followed directly by its text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // COM clients can pass a null string or DBNull for a missing value; both become empty
            // strings before the call.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            // The contract takes an object[], so a single value is wrapped: Params = 5 becomes
            // {5}, DBNull becomes {""}, and an existing array is passed as it is.
            object[] arrParam;
            // -- se definen arr del param
            if (Params is object[])
            {
                arrParam = (object[])Params;
            }
            else
            {
                arrParam = new Object[1];

                arrParam[0] = Params;

            }


            try
            {
                object dataOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParam, ref OwnerData);
                // The array the service hands back through ref is dropped; on success the caller's
                // Params comes back as an empty string.
                Params = "";
                return dataOut;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The retry sends the same wrapped array and discards the returned one, just as
                // the first attempt does.
                object dataOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParam, ref OwnerData);
                Params = "";
                return dataOut;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var dataOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParam, ref OwnerData);
                Params = "";
                return dataOut;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_DataRequest(string ProviderName, object Data)
        {

            // Any Data that is not DBNull is cast to object[] outside the try, so a scalar raises
            // InvalidCastException straight to the caller, unwrapped; null passes the cast and is
            // forwarded as null.
            object[] arrParam;
            // -- se definen arr del param
            if (!(Data is DBNull))
            {
                arrParam = (object[])Data;
            }
            else
            {
                arrParam = new Object[1];

                arrParam[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, arrParam);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrParam);
            }
            catch (TimeoutException ex)
            {
                // The fixed inactivity text stands in for the exception's own text, appended
                // straight after the type name.
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Like AS_DataRequest, AS_GetParams and AS_RowRequest, this retries once after a lost
        /// connection but reports a timeout as inactivity.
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
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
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
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + InactivityMessage);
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
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the data calls, a lost connection is not retried here; its message is passed
        /// straight to the client.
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
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even a failed login replaces the input
                // that a later reconnect replays.
                g_data_in = p_data_in;
                // A non-array input fails this cast and is reported through the general catch as a
                // COMException carrying only its message.
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int hr = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return hr;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A connection failure or timeout is reported through the out values, with
                // p_data_out set to a boxed 0 and a return of 0, rather than by throwing.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        public int Generic(object pDataIN, out object pDataOUT)
        {
            // DBNull becomes {""}; any other input is cast outside the try, so a non-array raises
            // InvalidCastException unwrapped.
            object[] arrParam;
            // -- se definen arr del param
            if (pDataIN is DBNull)
            {
                arrParam = new Object[1];

                arrParam[0] = "";
            }
            else
            {
                arrParam = (object[])pDataIN;
            }
            try
            {
                object[] pArrDataOUT;
                int hr = com.Generic(arrParam, out pArrDataOUT);
                pDataOUT = pArrDataOUT;
                return hr;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A lost connection is reported as inactivity rather than retried.
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// From here on, the reported text puts two spaces between the exception type name and the
        /// message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Has no return value; failures are mapped exactly as in BuscarFechaServidor, with no
        /// reconnect.
        /// </summary>
        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        // -- metodo buscarpathprograma arreglo
        public void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so a non-array argument is reported as a
                // COMException naming InvalidCastException.
                object[] pDataIN = (object[])pArrPrograma;
                object[] pArrDataOut;
                com.BuscarPathProgramaArreglo(pDataIN, pStParams, pStTipUsua, pStCodUsua, out pArrDataOut);
                pDataOUT = pArrDataOut;
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The return value comes straight from the service; a lost connection or timeout
                // gives the inactivity message, not a retry.
                object[] pArrDataIN = (object[])pDataIN;
                return com.GenerarRMT(pArrDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                // A non-array company argument fails this cast and surfaces through the general
                // catch with the two-space format.
                object[] pArrDataIn = (object[])pDataIN;
                com.AsignaEmpresa(pArrDataIn);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        // -- funcion QRY 
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            // Of the operations declared in IAppServerBridge, this is the only one that reconnects
            // and retries after a lost connection or a timeout.
            try
            {
                object[] pArrDataIn = (object[])pDataIN;
                object[] pArrDataOut;
                int hr = com.EjecutarSQL(pArrDataIn, out pArrDataOut, out pStError);
                pDataOUT = pArrDataOut;
                return hr;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The input is cast again because the first cast's variable is scoped to the try
                // block.
                object[] pArrDataIn = (object[])pDataIN;
                object[] pArrDataOut;
                int hr = com.EjecutarSQL(pArrDataIn, out pArrDataOut, out pStError);
                pDataOUT = pArrDataOut;
                return hr;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pArrDataIn = (object[])pDataIN;
                object[] pArrDataOut;
                int hr = com.EjecutarSQL(pArrDataIn, out pArrDataOut, out pStError);
                pDataOUT = pArrDataOut;
                return hr;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void Dispose() {

            // There is nothing to release when Set_Appserver was never called.
            if (com != null)
            {
                // Close throws on a faulted channel, so a faulted one is aborted; any other state
                // is closed so the session ends normally.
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
    }
}
