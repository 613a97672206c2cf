/*
 * Exposes the application server to COM clients as one object that relays each call to a WCF
 * service channel held in com. Set_Appserver builds the channel and ProgramLogin signs in, and
 * both store their inputs so InicializaServer can later rebuild the channel and replay the login.
 * The relay methods convert COM variants to the object arrays the service contract expects, and
 * some of them send DBNull as an empty value. They turn most exceptions raised by the service call
 * into COMException. After a communication error, some methods reconnect and retry once, some
 * reconnect and still report the error, and the rest only report it.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServerGateway.ServiceReference;
using KactusDiscovery;

namespace AppServerGateway
{
    /// <summary>
    /// AutoDual exposes the public methods of the class itself to COM, not just its interfaces, and
    /// the ProgId lets COM clients create it by name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), Guid("7F349F39-2486-4C2A-BCA8-6AD2057D6935"), ProgId("KNmRnocoBD.KNmRnoco")]
    public class KNmRnoco : IAppServerClient, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Service channel that every relay goes through. Set_Appserver replaces it, and
        /// InicializaServer also calls Set_Appserver, so each method reads it afresh after
        /// reconnecting.
        /// </summary>
        IAppServerService com;
        /// <summary>
        /// User-facing text appended to timeout and connection errors.
        /// </summary>
        string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Input of the most recent ProgramLogin call, which InicializaServer sends again to sign
        /// in on a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These two receive the output and error text of a replayed login; InicializaServer only
        /// reads g_Txterror, for its exception message.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint values from the last Set_Appserver call, reused by InicializaServer.
        /// </summary>
        private string g_host;
        private string g_port;

        public KNmRnoco()
        {
        }



        /// <summary>
        /// Rebuilds the channel and signs in again with the stored endpoint and login data, so
        /// Set_Appserver and ProgramLogin must have run earlier. ProgramLogin reports connection
        /// failures as a return of 1 instead of throwing. A reconnect that still cannot reach the
        /// server therefore surfaces here as a COMException with that error text. That exception
        /// replaces whatever exception the calling catch block was handling.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        #region IAppServer Members
        /// <summary>
        /// Must be called before any other member, because com stays null until then. valueA is the
        /// server's host and valueB its TCP port; both are kept for later reconnects.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Stored before the channel is built, so a later reconnect targets the same endpoint.
            g_host = valueA;
            g_port = valueB;
            // The previous channel, often faulted after a dropped connection, is aborted before it is
            // replaced.
            if (com != null)
                ((System.ServiceModel.IClientChannel)com).Abort();
            // Dispose and the next call here cast com to IClientChannel, so the wrapper's channel
            // must implement that interface as well as the contract.
            com = new ServiceWrapper<IAppServerService>(valueA, valueB).Channel;
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Connection errors and timeouts trigger one reconnect, but the delta is not sent again,
        /// because the server may already have applied it: the caller gets a COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its catch must stay first in
            // this method and the ones below. A fault sent back by the server then keeps its own
            // message and never triggers a reconnect.
            try
            {
                var result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes DBNull.Value so the COM caller receives a Null variant
                // rather than an empty one.
                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // If the replayed login fails, its COMException is thrown instead of the
                // inactivity message below.
                InicializaServer();
                // The type name and InactivityMessage are joined with no separator, e.g.
                // "System.ServiceModel.CommunicationException" directly followed by "El tiempo de
                // inactividad...".
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                // Anything else, such as a failed cast, is reported as its type name followed
                // directly by its message.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }
        /// <summary>
        /// After reconnecting on a connection error or a timeout, this retries the call once. A
        /// retry that fails again is not caught here, so its exception reaches the COM caller
        /// unwrapped.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract takes a string and an object array, so null text becomes "" and a
            // non-array value is wrapped in a one-element array, e.g. DBNull becomes [""] and 7
            // becomes [7].
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            object[] Params_ = null;

            if (Params is object[])
                Params_ = (object[])Params;
            else
            {
                Params_ = new object[1];
                Params_[0] = Params;

            }
            try
            {
                var ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params_, ref OwnerData);
                // Params is reset to an empty string after success, so the caller never receives
                // the array passed back through the ref parameter Params_.
                Params = "";
                return ret;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {

                InicializaServer();
                var ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params_, ref OwnerData);
                Params = "";
                return ret;

            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                var ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params_, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Data must be DBNull or an object array. The cast runs before the try, so any other type
        /// raises InvalidCastException without a COMException wrapper. DBNull is sent as [""].
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Data_ = null;

            //casting
            if (!(Data is DBNull))
                Data_ = (object[])Data;
            else
            {
                Data_ = new object[1];
                Data_[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Data_);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // A connection error reconnects and resends once, while a timeout only reports the
                // error. AS_GetProviderNames, AS_GetParams and AS_RowRequest follow the same
                // split, and a failing resend escapes unwrapped.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Data_);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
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
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Row and OwnerData reach the service unconverted, relying on the contract's known type
        /// object[] when they hold arrays.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// This never reconnects. A connection error is reported with only the exception's own
        /// message, unlike the timeout branch, which adds the type name and InactivityMessage.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }


        #endregion
        #region "IKNMRBTAInd"
        //Método para el login Empieza con "Program"
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            // g_data_in is saved before the call, so even a failed login becomes the data
            // InicializaServer replays. The input must be an object array; any other type ends in
            // the last catch as a COMException with the cast's message.
            try
            {
                this.g_data_in = p_data_in;
                object[] pOut;
                int result = com.ProgramLogin((object[])p_data_in, out pOut, out p_txtError);
                p_data_out = pOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Connection failures and timeouts come back as return value 1 with the error text
                // instead of an exception, and p_data_out becomes the boxed integer 0.
                // InicializaServer depends on this to detect a failed reconnect.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as [""]; any other value must be an object array. Because the cast
        /// precedes the try, a mismatch escapes as InvalidCastException. No reconnect is attempted.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pIn;

            //casting
            if ((pDataIN is DBNull))
            {
                pIn = new object[1];
                pIn[0] = "";
            }
            else
                pIn = (object[])pDataIN;

            try
            {
                object[] pOut;
                int result = com.Generic(pIn, out pOut);
                pDataOUT = pOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// From here on, messages put two spaces between the type name and the text, e.g.
        /// "System.TimeoutException  El tiempo de inactividad...". BuscarFechaServidor through
        /// AsignaEmpresa never reconnect.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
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
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {

                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so a non-array argument comes back as a
                // COMException naming InvalidCastException; GenerarRMT and AsignaEmpresa do the
                // same.
                object[] pIn = (object[])pArrPrograma;
                object[] pOut;
                com.BuscarPathProgramaArreglo(pIn, pStParams, pStTipUsua, pStCodUsua, out pOut);
                pDataOUT = pOut;

            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {

                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pIn = (object[])pDataIN;
                return com.GenerarRMT(pIn);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {


                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pIn = (object[])pDataIN;
                com.AsignaEmpresa(pIn);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {


                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {

                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
        /// <summary>
        /// Reconnects after a connection error or timeout, but does not send the SQL again, because it
        /// may already have run on the server.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pIn = (object[])pDataIN;
                object[] pOut;
                int result = com.EjecutarSQL(pIn, out pOut, out pStError);
                pDataOUT = pOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // As in AS_ApplyUpdates, a failed replayed login throws its own COMException with
                // the server's login text instead of the inactivity message.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }

            catch (System.TimeoutException ex)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {

                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Close on a faulted channel throws, so a faulted channel is aborted instead, and
        /// otherwise Close ends the session. Nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose()

        {
            if (com != null)
            {
                // comunicationState 

                if (((System.ServiceModel.IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }

    }
}
