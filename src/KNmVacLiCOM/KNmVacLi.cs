/*
 * Exposes a COM class that passes each call on to a WCF session channel of IKNmVacLiWCF. On the
 * way it turns COM values such as DBNull or single values into object arrays, and it turns service
 * and transport exceptions into COMException. Set_Appserver must run first to create the channel.
 * ProgramLogin keeps its input so that InicializaServer can rebuild the channel and log in again
 * after a communication failure or timeout. AS_GetRecords, AS_DataRequest, AS_GetProviderNames,
 * AS_GetParams and AS_RowRequest repeat their call once after reconnecting. AS_ApplyUpdates and
 * EjecutarSQL reconnect but still throw, and every other method only throws.
 */
using System;
using System.Runtime.InteropServices;
using KNmVacLiBD.ServiceReference;
using KactusDiscovery;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace KNmVacLiBD
{
    /// <summary>
    /// AutoDual publishes every public member, including the AS_* provider calls, through a
    /// generated class interface, and COM clients create the class by the ProgId given here.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmVacLiBD.KNmVacLi")]
    [Guid("9172603B-3F5C-470C-A3AF-B22EFF5D4C39")]
    public class KNmVacLi : IServiceGateway, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Holds the current channel proxy, which is null until Set_Appserver runs and is replaced
        /// on every reconnect. A call made before Set_Appserver throws NullReferenceException
        /// inside the try, and the last handler turns it into a COMException.
        /// </summary>
        private IKNmVacLiWCF com;

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object v_retorno;

            try
            {
                // A null result is mapped to DBNull.Value, so the COM caller gets a Null variant
                // instead of an empty reference.
                v_retorno = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (v_retorno == null)
                    return DBNull.Value;
                else
                    return v_retorno;
            }
            catch (FaultException v_ex)
            {
                // A FaultException is raised by the service itself, so only its message is passed
                // on, without the type name.
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                //El servidor pudo haber aplicado el delta: se reconecta sin reenviarlo
                InicializaServer();
                // The text is the exception type name joined directly to the Message field, with
                // no separator. For example, it reads "System.ServiceModel.CommunicationException"
                // followed at once by the inactivity notice.
                throw new COMException(v_ex.GetType().FullName + Message);
            }
            catch (TimeoutException v_ex)
            {
                // If the replayed login inside InicializaServer fails, that method throws its own
                // COMException with the login error, and this one is never reached.
                InicializaServer();
                throw new COMException(v_ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object v_retorno;

            object[] v_oInterfazParams;

            // A null CommandText is sent as an empty string. A DBNull Params becomes "", so the
            // service receives a one-element array {""} instead of a null.
            if (CommandText == null) { CommandText = ""; }
            if (Params is System.DBNull) { Params = ""; }

            // The service contract needs an object array. An array is passed through as it is, and
            // any other value is wrapped, so Params = 5 becomes {5}.
            if (Params is object[])
            {
                v_oInterfazParams = (object[])Params;
            }
            else
            {
                v_oInterfazParams = new object[1];
                v_oInterfazParams[0] = Params;
            }

            try
            {
                v_retorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref v_oInterfazParams, ref OwnerData);
                // Params is reset to "" instead of taking the array the service may have changed
                // through ref, so the COM caller always gets an empty string back.
                Params = "";
                return v_retorno;
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The request is repeated with the same arguments on the new channel. This call
                // sits outside the try, so a second failure reaches the caller as the raw
                // exception, without a COMException wrapper.
                v_retorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref v_oInterfazParams, ref OwnerData);
                Params = "";
                return v_retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                // A timeout is handled the same way as a communication failure: reconnect, log in
                // again and repeat once.
                v_retorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref v_oInterfazParams, ref OwnerData);
                Params = "";
                return v_retorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] v_oInterfaz = null;

            try
            {
                // Any value that is not DBNull is cast to object[]. A scalar therefore throws
                // InvalidCastException, which the last handler turns into a COMException.
                if (!(Data is System.DBNull))
                {
                    v_oInterfaz = (object[])Data;
                }
                else
                {
                    v_oInterfaz = new object[1];
                    v_oInterfaz[0] = "";
                }

                return this.com.AS_DataRequest(ProviderName, v_oInterfaz);
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Only a communication failure leads to a reconnect and a retry here. A timeout
                // falls through to the next handler and is thrown to the caller.
                return this.com.AS_DataRequest(ProviderName, v_oInterfaz);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The retry runs outside the try, so an exception from this second call is not
                // converted to COMException.
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + Message);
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
                // OwnerData is passed by reference through to the service, so any value it sets
                // reaches the COM caller.
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The call is repeated once after the reconnect, with the same OwnerData
                // reference.
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + Message);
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
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The call is repeated once after the reconnect. Row and RequestType are passed
                // unchanged.
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // This method never reconnects. A communication failure passes on only its own
                // message, while a timeout gets the type name plus the inactivity notice.
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// COM activation needs a public parameterless constructor. No channel exists until
        /// Set_Appserver is called.
        /// </summary>
        public KNmVacLi() {}

        /// <summary>
        /// User-facing text about an inactivity timeout. It is appended to the exception type name
        /// for communication failures and timeouts in most methods.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Login input kept by ProgramLogin so that InicializaServer can replay it. The next two
        /// fields only receive the outputs of that replayed login.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// The last server and port given to Set_Appserver, reused when the channel is rebuilt.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        //Metodo que inicializa appserver
        private void InicializaServer()
        {
            // Builds a fresh channel to the saved address, then replays the saved login. A return
            // of 1 marks failure, and that value is what ProgramLogin returns after a
            // communication failure or timeout, so that case throws with the login error text.
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) { throw new COMException(g_Txterror); }
        }

        //Metodo que inicializa e instancia el programa
        public void Set_Appserver(string p_servidor, string p_puerto)
        {
            g_servidor = p_servidor;
            g_puerto = p_puerto;
            // The new channel proxy replaces the old one in com, and every later call uses it.
            com = new ServiceWrapper<IKNmVacLiWCF>(p_servidor, p_puerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            object[] v_oInterfaz;
            object[] v_oInterfazOUT;
            int v_retorno;

            try
            {
                // The input is stored before the call, so even a login that fails leaves its data
                // in place for later reconnects.
                g_data_in = p_data_in;
                // The input must be an object array. Any other non-null value throws
                // InvalidCastException, and the last handler turns it into a COMException.
                v_oInterfaz = (object[])p_data_in;

                v_retorno = this.com.ProgramLogin(v_oInterfaz, out v_oInterfazOUT, out p_txtError);
                p_data_out = v_oInterfazOUT;
                return v_retorno;
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                // On a transport failure or timeout, the method returns a status instead of
                // throwing. p_data_out becomes boxed 0 rather than an array, and the return value
                // 1 is what InicializaServer checks.
                p_data_out = 0;
                p_txtError = v_ex.Message;
                return 1;
            }
            catch (TimeoutException v_ex)
            {
                p_data_out = 0;
                p_txtError = v_ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, only the message is passed on here, without the
                // exception type name.
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] v_oInterfazIN;
            object[] v_oInterfazOUT;
            int v_retorno;

            try
            {
                // A DBNull input is sent as the one-element array {""}, in the same way as in
                // AS_DataRequest.
                if (pDataIN is System.DBNull)
                {
                    v_oInterfazIN = new object[1];
                    v_oInterfazIN[0] = "";
                }
                else
                {
                    v_oInterfazIN = (object[])pDataIN;
                }

                v_retorno = this.com.Generic(v_oInterfazIN, out v_oInterfazOUT);
                pDataOUT = v_oInterfazOUT;
                return v_retorno;
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                // Generic never reconnects. Each transport failure is reported to the caller as
                // the type name plus the inactivity notice.
                throw new COMException(v_ex.GetType().FullName + Message);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                // From here on, messages put two spaces between the type name, for example
                // "System.TimeoutException", and the inactivity notice.
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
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
                // The call has no result and no reconnect. Failures reach the caller only as
                // COMException.
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            object[] v_oInterfazINArrPrograma;
            object[] v_oInterfazOUT;

            try
            {
                // pArrPrograma must be an object array. The array the service returns is handed
                // back unchanged through pDataOUT.
                v_oInterfazINArrPrograma = (object[])pArrPrograma;

                this.com.BuscarPathProgramaArreglo(v_oInterfazINArrPrograma, pStParams, pStTipUsua, pStCodUsua, out v_oInterfazOUT);
                pDataOUT = v_oInterfazOUT;
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            object[] v_oInterfazIN;
            int v_retorno;

            try
            {
                // The input must be an object array. The integer the service returns is passed
                // straight through to the caller.
                v_oInterfazIN = (object[])pDataIN;
                v_retorno = this.com.GenerarRMT(v_oInterfazIN);
                return v_retorno;
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            object[] v_oInterfazIN;

            try
            {
                // The array is forwarded as it is, and the call returns nothing.
                v_oInterfazIN = (object[])pDataIN;
                this.com.AsignaEmpresa(v_oInterfazIN);
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException v_ex)
            {
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] v_oInterfazIN;
            object[] v_oInterfazOUT;
            int v_retorno;

            try
            {
                // The input must be an object array. The result code, output array and error text
                // all come from the service unchanged.
                v_oInterfazIN = (object[])pDataIN;
                v_retorno = this.com.EjecutarSQL(v_oInterfazIN, out v_oInterfazOUT, out pStError);
                pDataOUT = v_oInterfazOUT;
                return v_retorno;
            }
            catch (FaultException v_ex)
            {
                throw new COMException(v_ex.Message);
            }
            catch (CommunicationException v_ex)
            {
                //El servidor pudo haber ejecutado la sentencia: se reconecta sin reenviarla
                InicializaServer();
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException v_ex)
            {
                // After a timeout the channel is rebuilt and the login replayed, but the statement
                // is not repeated, and the caller still gets an exception.
                InicializaServer();
                throw new COMException(v_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void Dispose()
        {
            if (com != null)
            {
                // Close throws on a channel in the Faulted state, so a faulted channel is aborted
                // and any other channel is closed normally. Only the current channel in com is
                // handled here.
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
