/*
 * Exposes a COM-visible object that forwards each call from a COM client to a WCF service with a
 * required session, all over one channel. It turns COM variants such as DBNull, single values and
 * boxed arrays into the object arrays the service contract expects. Set_Appserver must run first
 * to build the channel. ProgramLogin records its input so that InicializaServer can later rebuild
 * the channel and log in again with it. The AS_ provider calls other than AS_Execute, and
 * EjecutarSQL, answer a CommunicationException with that reconnect and repeat the call once. Other
 * failures become COMExceptions, and Dispose closes or aborts the channel depending on its state.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using KEd3liccBD.ServiceReference;
using System.ServiceModel;
using KactusDiscovery;


namespace KEd3liccBD
{
    /// <summary>
    /// The fixed GUID keeps this interface's identity stable for COM clients that bind to it.
    /// Changing the GUID, or the order of members in this dual interface, alters the COM interface
    /// those clients were built against.
    /// </summary>
    [Guid("A49270A0-09BE-4DDE-9A97-57A5AE69B096"), ComVisibleAttribute(true)]
    public interface IKEd3licc
    {
        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// Returns the service's result code. InicializaServer treats 1 as a failed login, while a
        /// communication or timeout failure comes back as 0 with the exception text in p_txtError.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out System.String p_txtError);

        int Generic(Object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);

        int GenerarRMT(Object pDataIN);

        void AsignaEmpresa(Object pDataIN);

        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }

    /// <summary>
    /// The ProgId lets late-bound clients create the object by name, and AutoDual exposes the class
    /// members directly. Each instance owns one channel, so all calls made on one instance share
    /// one service session.
    /// </summary>
    [Guid("818BFD8D-58E0-4DA0-BFE1-ACB5742B176E"),
     ProgId("KEd3liccBD.KEd3licc"),
     ComVisible(true),
     ClassInterface(ClassInterfaceType.AutoDual)]
    public class KEd3licc : IAppServer, IKEd3licc, IDisposable
    {
        /// <summary>
        /// This field is null until Set_Appserver runs. A call made before that dereferences null
        /// inside its try block and reaches the caller as a COMException from the general catch.
        /// </summary>
        private IKEd3liccWCF com;
        /// <summary>
        /// This text is appended after the exception type name when a call times out, or when the
        /// link drops and the method does not reconnect. Later methods put two spaces between the
        /// type name and this text.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// g_data_in keeps the last ProgramLogin input so InicializaServer can replay it.
        /// g_data_out only receives the replayed login's output and is not read anywhere else in
        /// this class.
        /// </summary>
        private Object g_data_in, g_data_out;
        /// <summary>
        /// Holds the error text from the replayed login, which becomes the COMException message
        /// when that login returns 1.
        /// </summary>
        private System.String g_Txterror;
        /// <summary>
        /// Holds the last values passed to Set_Appserver, which InicializaServer passes back in to
        /// rebuild the channel.
        /// </summary>
        private System.String g_host, g_port;

        public KEd3licc()
        {

        }

        /// <summary>
        /// Recovery runs in a fixed order: first replace the broken channel, then log in again,
        /// because the new channel starts a fresh service session. If ProgramLogin was never
        /// called, g_data_in is null and the replay forwards a null array.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(g_host, g_port);
            // Only a result of 1 stops recovery. A replayed login that itself hits a communication
            // error returns 0, so the caller still goes on to repeat its call on the new channel.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Saves the endpoint values, valueA the host and valueB the TCP port, so InicializaServer
        /// can rebuild the channel later. Each call aborts the current channel and replaces it.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {
            g_host = valueA;
            g_port = valueB;
            // Abort, rather than Close, is used so that a faulted channel is dropped without
            // throwing.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<IKEd3liccWCF>(valueA, valueB).Channel;
        }


        /// <summary>
        /// The retry after a reconnect runs inside the catch block. If it fails again, that
        /// exception leaves the method as it is rather than wrapped in a COMException.
        /// </summary>
        public object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            try
            {
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes DBNull.Value, so the COM caller gets a database null
                // instead of a null reference.
                if (obj == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return obj;
                }
            }
            catch (FaultException FaultException)
            {
                // FaultException derives from CommunicationException and must be caught first. A
                // fault means the server answered, so its message is passed on and no reconnect is
                // attempted.
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The link dropped, so the method reconnects, logs in again and sends the same
                // delta and OwnerData once more.
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (obj == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return obj;
                }
            }
            catch (System.TimeoutException TimeoutException)
            {
                // The server may already have applied the delta, so a timeout is reported with
                // the session-expiry message and the delta is not sent again.
                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + this.Message);
            }
            catch (Exception Exception)
            {
                // The type name and message are joined with no separator, for example the full
                // type name followed directly by the exception text.
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + Exception.Message);
            }
        }

        /// <summary>
        /// The contract needs a non-null command and an object array of parameters, so both are
        /// normalised before the call.
        /// </summary>
        public object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            // A DBNull parameter becomes an empty string and is then wrapped below, so the server
            // receives {""}.
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] obj;

            // A single value is wrapped as a one-element array, so Params = 5 is sent as {5}. A
            // null Params is neither DBNull nor an array, so it is sent as {null}.
            if (Params is object[])
            {
                obj = (object[])Params;
            }
            else
            {
                obj = new object[1];
                obj[0] = Params;
            }

            try
            {
                object objetoRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj, ref OwnerData);
                // On success the caller's Params is set to an empty string. Whatever the server
                // wrote back into the array stays in obj and is not returned.
                Params = "";

                return objetoRetorno;
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object objetoRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj, ref OwnerData);
                Params = "";

                return objetoRetorno;
            }
            catch (System.TimeoutException)
            {
                // Unlike the update paths, a timeout here also reconnects and repeats the read. As
                // with the communication path, a second failure leaves the method unwrapped.
                InicializaServer();
                object objetoRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj, ref OwnerData);
                Params = "";

                return objetoRetorno;
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + Exception.Message);
            }
        }

        /// <summary>
        /// The cast of Data to an array runs before the try block. A non-array value therefore
        /// throws InvalidCastException straight to the caller, not as a COMException.
        /// </summary>
        public object AS_DataRequest(String ProviderName, Object Data)
        {
            object[] obj;

            if (!(Data is System.DBNull))
            {
                obj = (Object[])Data;
            }
            else
            {
                // DBNull is replaced by {""} so the contract always receives an array.
                obj = new object[1];
                obj[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, obj);
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, obj);
            }
            catch (System.TimeoutException TimeoutException)
            {

                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        public object AS_GetProviderNames()
        {
            try
            {
                // This call takes no input, so a repeat after reconnecting sends exactly the same
                // request.
                return com.AS_GetProviderNames();
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException TimeoutException)
            {

                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        public object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                // OwnerData is passed by reference, so whatever the server writes into it reaches
                // the COM caller, on the retry as well.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException TimeoutException)
            {

                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        public object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                // Row is passed through unchanged as an object, and only OwnerData travels both
                // ways.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException TimeoutException)
            {

                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        /// <summary>
        /// This is the one AS_ call that does not reconnect. A dropped link is reported with the
        /// communication exception's own message, without the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object  Params, ref object  OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException CommunicationException)
            {
                throw new System.Runtime.InteropServices.COMException(CommunicationException.Message);               
            }
            catch (System.TimeoutException TimeoutException)
            {

                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        public int ProgramLogin(Object p_data_in, out Object p_data_out, out System.String p_txtError)
        {
            try
            {
                // The input is stored before the cast, so even a value that then fails the cast in
                // the general catch becomes the input replayed by InicializaServer.
                g_data_in = p_data_in;
                Object[] objIn = (Object[])p_data_in;
                Object[] obj;
                int returnV = com.ProgramLogin(objIn, out obj, out p_txtError);
                p_data_out = obj;
                return returnV;
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException CommunicationException)
            {
                // Communication and timeout failures do not throw. They return 0 with the output
                // set to a boxed 0 and the exception text in p_txtError, so callers must read
                // p_txtError rather than rely on an exception.
                p_data_out = 0;
                p_txtError = CommunicationException.Message;
                return 0;
            }
            catch (System.TimeoutException TimeoutException)
            {
                p_data_out = 0;
                p_txtError = TimeoutException.Message;
                return 0;
            }
            catch (Exception Exception)
            {
                // Unlike the other methods, this message carries only the exception text, without
                // its type name.
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }

        }

        /// <summary>
        /// There is no reconnect here: a dropped link or a timeout both become a COMException
        /// carrying the inactivity message.
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] objIn;

            // DBNull becomes {""}. Any other non-array value fails the cast before the try block
            // and reaches the caller as InvalidCastException.
            if (pDataIN is System.DBNull)
            {
                objIn = new object[1];
                objIn[0] = "";
            }
            else
            {
                objIn = (Object[])pDataIN;
            }

            try
            {
                Object[] obj;

                int returnV = com.Generic(objIn, out obj);
                pDataOUT = obj;

                return returnV;
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException CommunicationException)
            {
                throw new System.Runtime.InteropServices.COMException(CommunicationException.GetType().FullName + this.Message);
            }
            catch (System.TimeoutException TimeoutException)
            {
                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + Exception.Message);
            }

        }

        //metodo BuscarFechaServidor del com kactus
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the server's date and time. Callers get no retry, so a dropped link
                // surfaces at once as a COMException.
                return com.BuscarFechaServidor();
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException CommunicationException)
            {
                // From here on, the type name and the message text are separated by two spaces.
                throw new System.Runtime.InteropServices.COMException(CommunicationException.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException TimeoutException)
            {
                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }
        }

        //metodo ActualizarSalidas del com kactus
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // The program code is passed to the service as it is, and any failure is turned
                // into a COMException with no reconnect.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException CommunicationException)
            {
                throw new System.Runtime.InteropServices.COMException(CommunicationException.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException TimeoutException)
            {
                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }
        }

        //metodo BuscarPathProgramaArreglo con com kactus
        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // This cast is inside the try block, so a non-array input surfaces as a
                // COMException naming System.InvalidCastException.
                Object[] objIn = (Object[])pArrPrograma;
                Object[] obj;

                com.BuscarPathProgramaArreglo(objIn, pStParams, pStTipUsua, pStCodUsua, out obj);
                pDataOUT = obj;
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException CommunicationException)
            {
                throw new System.Runtime.InteropServices.COMException(CommunicationException.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException TimeoutException)
            {
                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }
        }

        //metodo GenerarRMT con com kactus
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                Object[] objIn = (Object[])pDataIN;

                // The service's integer result is returned as it is, and a non-array input is
                // reported through the general catch.
                return com.GenerarRMT(objIn);
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException CommunicationException)
            {
                throw new System.Runtime.InteropServices.COMException(CommunicationException.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException TimeoutException)
            {
                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }
        }

        //metodo AsignaEmpresa con com kactus
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                Object[] objIn = (Object[])pDataIN;

                // As in GenerarRMT, the cast sits inside the try block, so a wrong input type is
                // wrapped rather than thrown raw.
                com.AsignaEmpresa(objIn);
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException CommunicationException)
            {
                throw new System.Runtime.InteropServices.COMException(CommunicationException.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException TimeoutException)
            {
                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }
        }

        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            try
            {
                Object[] objIn = (Object[])pDataIN;
                Object[] obj;
                // The server's output array and error text are passed back through the out
                // parameters. The integer result is returned unchanged.
                int returnV = com.EjecutarSQL(objIn, out obj, out pStError);
                pDataOUT = obj;
                return returnV;
            }
            catch (FaultException FaultException)
            {
                throw new System.Runtime.InteropServices.COMException(FaultException.Message);
            }
            catch (System.ServiceModel.CommunicationException)//TiempoSesion
            {
                // After reconnecting, the input is cast again and the SQL is sent once more. A
                // second failure here leaves the method unwrapped.
                InicializaServer();
                Object[] objIn = (Object[])pDataIN;
                Object[] obj;
                int returnV = com.EjecutarSQL(objIn, out obj, out pStError);
                pDataOUT = obj;
                return returnV;
            }
            catch (System.TimeoutException TimeoutException)//TiempoSesion
            {
                // The server may already have run the SQL, so a timeout is reported with the
                // session-expiry message and the SQL is not run again.
                throw new System.Runtime.InteropServices.COMException(TimeoutException.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Exception)
            {
                throw new System.Runtime.InteropServices.COMException(Exception.GetType().FullName + "  " + Exception.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calling Close on a faulted WCF channel throws, so a faulted channel is aborted and any
        /// other channel is closed normally. The field is not cleared, so the object should not be
        /// used after disposal.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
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
