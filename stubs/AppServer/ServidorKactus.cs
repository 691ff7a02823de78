// Stand-in for the Kactus application server: no business logic, each answer is made
// from the call's inputs or from what the same session sent before.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KNmVacLiBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKactus : IKNmVacLiWCF
    {
        private string g_usuario;
        private object g_empresa;
        private readonly Dictionary<string, object> g_proveedores = new Dictionary<string, object>();

        //Abre el servicio en net.tcp://localhost:{p_puerto}/IKNmVacLiWCF
        public static ServiceHost Abrir(int p_puerto)
        {
            ServiceHost v_host = new ServiceHost(typeof(ServidorKactus));
            v_host.AddServiceEndpoint(typeof(IKNmVacLiWCF), new NetTcpBinding(), "net.tcp://localhost:" + p_puerto + "/" + nameof(IKNmVacLiWCF));
            v_host.Open();
            return v_host;
        }

        private void Recibido(string p_llamada, params object[] p_datos)
        {
            if (p_llamada != "ProgramLogin" && g_usuario == null)
                throw new FaultException("Sesion sin ingreso: llame primero a ProgramLogin");
            Console.WriteLine("{0} {1}: {2}", g_usuario, p_llamada, Texto(p_datos));
        }

        private static string Texto(object p_dato)
        {
            object[] v_arreglo = p_dato as object[];
            return v_arreglo == null ? Convert.ToString(p_dato) : "[" + string.Join(", ", Array.ConvertAll(v_arreglo, Texto)) + "]";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibido("ProgramLogin", pDataIN);
            pDataOUT = pDataIN;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario no informado";
                return 1;
            }
            g_usuario = (string)pDataIN[0];
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibido("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibido("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibido("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibido("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = Array.ConvertAll(pArrPrograma, p_codigo => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p_codigo));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibido("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibido("AsignaEmpresa", pDataIN);
            g_empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibido("EjecutarSQL", pDataIN, g_empresa);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibido("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            g_proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibido("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            object v_datos;
            RecsOut = g_proveedores.TryGetValue(ProviderName, out v_datos) ? 1 : 0;
            return v_datos;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibido("AS_DataRequest", ProviderName, Data);
            return Data.Length + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Recibido("AS_GetProviderNames");
            return string.Join(",", g_proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibido("AS_GetParams", ProviderName, OwnerData);
            return ProviderName + ":" + OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibido("AS_RowRequest", ProviderName, Row, RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibido("AS_Execute", ProviderName, CommandText, Params);
        }
    }
}
