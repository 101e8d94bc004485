/*
 * Exposes a WCF session service to COM clients: each public method forwards its arguments to the
 * channel held in com and converts the reply and any failure into COM-friendly forms.
 * Set_Appserver must run first, since it builds the channel and records host and port.
 * ProgramLogin records its input so that InicializaServer can later rebuild the channel and log in
 * again. Some calls treat a communication failure, and a few also a timeout, as a lost session:
 * they reconnect through InicializaServer and retry once. The other calls report it as a
 * COMException, as they do with service faults. Dispose closes or aborts the channel.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;              
namespace KNmPrehiBD
{
	/// <summary>
	/// Registered for COM under the ProgId shown. AutoDual also generates a dual class interface,
	/// so both early-bound and late-bound clients can call the public members.
	/// </summary>
	[ComVisible(true)]
	[Guid("A6FD0258-75E6-44C7-997A-1926EE246174"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmPrehiBD.KNmPrehi")]
	public class KNmPrehi :IKNmPrehi, Midas.IAppServer, IDisposable
    {
        //WCF
        private ServiceReference.IPrehiWcfService com;
        /// <summary>
        /// Input of the last ProgramLogin call, kept so InicializaServer can replay the same login
        /// after reconnecting; it stays null until ProgramLogin runs.
        /// </summary>
        private object g_data_in = null;
        /// <summary>
        /// Output and error text of the login replayed by InicializaServer; g_Txterror becomes the
        /// COMException message when that login returns 1.
        /// </summary>
        private object g_data_out = null;
        private string g_Txterror = null;
        /// <summary>
        /// Address last given to Set_Appserver, reused by InicializaServer to rebuild the channel.
        /// </summary>
        private string g_host = null;
        private string g_port = null;

        /// <summary>
        /// Sends the update delta to the service and retries once after a reconnect on a
        /// communication failure or timeout. An exception thrown by the retry leaves the method as
        /// it is, because sibling catch clauses do not handle exceptions raised inside a catch
        /// block.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                Object Aux = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null reply becomes DBNull.Value so the COM caller receives a null variant
                // instead of an empty one.
                if (Aux == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Aux;
                }
            }
            catch (FaultException Exception)
            {
                // Service-side faults are surfaced with their own message only.
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                // Reconnects and logs in again with the saved login input before the single retry.
                // If that login returns 1, the COMException from InicializaServer propagates
                // instead.
                InicializaServer();
                Object Aux = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (Aux == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Aux;
                }
            }

            catch (TimeoutException Exception)
            {

                InicializaServer();
                Object Aux = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (Aux == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Aux;
                }
            }
            catch (Exception Exception)
            {
                // Any other failure carries the exception's full type name directly followed by
                // its message, with no separator.
                throw new COMException(Exception.GetType().FullName + Exception.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments into the object-array form the service contract expects,
        /// then retries once after a reconnect on a communication failure or timeout.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params is replaced with an empty string, which the next step wraps into a
            // one-element array holding that empty string.
            if (Params is DBNull)
            {
                Params = "";
            }

            // Object arrays are passed as they are and any other single value is wrapped, so
            // Params = 5 is sent as a one-element array holding 5.
            Object[] misParams;
            if ((Params is Object[]) && !(Params is DBNull))
            {
                misParams = (Object[])Params;
            }
            else
            {
                misParams = new Object[] { Params };
            }

            try
            {
                Object Aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref misParams, ref OwnerData);
                // Params is reset to an empty string after the call, so whatever the service
                // returns through the ref array is not handed back to the COM caller.
                Params = "";
                return Aux;
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }

            catch (CommunicationException Exception)
            {
                // Same reconnect and single retry as AS_ApplyUpdates, reusing the already prepared
                // misParams.
                InicializaServer();

                Object Aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref misParams, ref OwnerData);
                Params = "";
                return Aux;
            }
            catch (TimeoutException Exception)
            {
                InicializaServer();

                Object Aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref misParams, ref OwnerData);
                Params = "";
                return Aux;
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + Exception.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object array. The cast runs before the try, so any other value
        /// raises InvalidCastException directly instead of a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] misParams;
            if (!(Data is DBNull))
                misParams = (Object[])Data;
            else
                misParams = new Object[] { "" };
            try
            {
                return com.AS_DataRequest(ProviderName, misParams);
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                // Only a communication failure leads to a reconnect and retry here; a timeout is
                // reported as a COMException.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, misParams);

            }
            catch (TimeoutException Exception)
            {

                // Puts the fixed text of the Message field after the type name, rather than the
                // exception's own message.
                throw new COMException(Exception.GetType().FullName + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        /// <summary>
        /// Fetches the provider names. A communication failure triggers one reconnect and retry,
        /// while a timeout becomes a COMException carrying the Message text.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames, with OwnerData passed through by reference.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        /// <summary>
        /// Forwards a row request with the same reconnect-on-communication-failure handling as
        /// AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        /// <summary>
        /// Unlike the other AS_ calls, a communication failure here does not reconnect; it becomes
        /// a COMException with the exception's message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + Exception.Message);
            }


        }

        /// <summary>
        /// Saves p_data_in first so InicializaServer can repeat this login. The input must be an
        /// object array or null, and any other value ends in a COMException through the last catch.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                Object[] Aux_data_out;
                int a = com.ProgramLogin((Object[])p_data_in, out Aux_data_out, out p_txtError);
                p_data_out = Aux_data_out;
                return a;
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                // A lost connection or timeout does not throw. The method returns 0 with
                // p_data_out set to a boxed 0 and the exception text in p_txtError, so
                // InicializaServer, which only rejects a result of 1, carries on to its retry.
                p_data_out = 0;
                p_txtError = Exception.Message;
                return 0;
            }
            catch (TimeoutException Exception)
            {

                p_data_out = 0;
                p_txtError = Exception.Message;
                return 0;
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.Message);
            }

        }

        /// <summary>
        /// A DBNull input is sent as a one-element array holding an empty string; any other value
        /// must be an object array. Because this cast precedes the try, a mismatch escapes as
        /// InvalidCastException, and no failure is retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] aux;
            if (pDataIN is DBNull)
            {
                aux = new Object[] { "" };
            }
            else
            {
                aux = (Object[])pDataIN;
            }
            try
            {
                object[] Aux_data_out;
                int a = com.Generic(aux, out Aux_data_out);
                pDataOUT = Aux_data_out;
                return a;
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                // Communication failures and timeouts both report the Message field text, not the
                // exception's.
                throw new COMException(Exception.GetType().FullName + Message);
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + Exception.Message);
            }
        }
        /// <summary>
        /// Returns the server's date and time. Every failure becomes a COMException, with two
        /// spaces between type name and text except for service faults.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }

        }

        /// <summary>
        /// Passes the program code to the service and wraps errors as in BuscarFechaServidor, with
        /// no reconnect.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }

        }

        /// <summary>
        /// pArrPrograma must be an object array. The service's output array is returned through
        /// pDataOUT, and failures are wrapped without a retry.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                Object[] Aux_data_out;
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out Aux_data_out);
                pDataOUT = Aux_data_out;
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }

        }


        /// <summary>
        /// pDataIN is cast inside the try, so a wrong type ends as a COMException whose text begins
        /// with the InvalidCastException type name.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((Object[])pDataIN);
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }

        }

        /// <summary>
        /// Same input rule and error handling as GenerarRMT, without a return value.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((Object[])pDataIN);

            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Exception)
            {

                throw new COMException(Exception.GetType().FullName + "  " + Message);
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }

        }
        /// <summary>
        /// Runs the request on the service and returns its status, the output array and the error
        /// text. A communication failure or timeout leads to one reconnect and retry, and a failure
        /// of that retry is not caught.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                Object[] Aux_data_out;
                int a = com.EjecutarSQL((Object[])pDataIN, out Aux_data_out, out pStError);
                pDataOUT = Aux_data_out;
                return a;
            }
            catch (FaultException Exception)
            {
                throw new COMException(Exception.Message);
            }
            catch (CommunicationException Exception)
            {

                // The reconnect replays the saved login and throws from InicializaServer if that
                // login returns 1.
                InicializaServer();
                Object[] Aux_data_out;
                int a = com.EjecutarSQL((Object[])pDataIN, out Aux_data_out, out pStError);
                pDataOUT = Aux_data_out;
                return a;

            }
            catch (TimeoutException Exception)
            {

                InicializaServer();
                Object[] Aux_data_out;
                int a = com.EjecutarSQL((Object[])pDataIN, out Aux_data_out, out pStError);
                pDataOUT = Aux_data_out;
                return a;
            }
            catch (Exception Exception)
            {
                throw new COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }





        }

        /// <summary>
        /// COM activation needs a public parameterless constructor; the channel is only created
        /// later by Set_Appserver.
        /// </summary>
        public KNmPrehi()
        {
        }

        /// <summary>
        /// User-facing text placed in COMException messages for communication and timeout failures
        /// in most of the calls that do not retry them.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Rebuilds the channel from the saved host and port and repeats the saved login, throwing
        /// with the login's error text when the result is 1. ProgramLogin's own catch blocks decide
        /// what happens on other failures, and before any ProgramLogin call the replayed input is
        /// null.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }


        /// <summary>
        /// Saves host and port for later reconnects and replaces com with a new channel from
        /// ServiceWrapper. Every other call depends on this having run, because com is null until
        /// then.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            com = new ServiceWrapper<ServiceReference.IPrehiWcfService>(host, port).Channel;

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the channel if one was created; calling Dispose before Set_Appserver does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws;
                // otherwise it is closed normally.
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
