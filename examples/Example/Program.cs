// The COM client's part: Example HOST PORT USER ITEM...
using System;
using System.Linq;
using KNmVacLiBD;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Arguments after HOST, PORT and USER become the items. ToArray<object> yields an
            // object[] rather than a string[]; for example "Example srv 9000 ana A1 B2" gives
            // {"A1","B2"}.
            object[] v_datos = args.Skip(3).ToArray<object>();
            // v_params starts as the same array as v_datos, and v_owner goes by ref to the AS_
            // calls that take OwnerData, so either may come back changed.
            object v_salida, v_owner = "owner", v_params = v_datos;
            string v_error;
            int v_registros;

            KNmVacLi v_gateway = new KNmVacLi();
            // The endpoint must be set before ProgramLogin, and the server refuses other calls
            // from a session that has not logged in.
            v_gateway.Set_Appserver(args[0], args[1]);
            // A nonzero result means the login failed; its text is in v_error and the program
            // exits with 1.
            if (v_gateway.ProgramLogin(new object[] { args[2] }, out v_salida, out v_error) != 0)
            {
                Console.WriteLine("ProgramLogin: " + v_error);
                return 1;
            }
            Console.WriteLine("ProgramLogin: " + Texto(v_salida));
            Console.WriteLine("Generic: " + v_gateway.Generic(v_datos, out v_salida) + " " + Texto(v_salida));
            Console.WriteLine("BuscarFechaServidor: " + v_gateway.BuscarFechaServidor());
            v_gateway.ActualizarSalidas(args[2]);
            Console.WriteLine("ActualizarSalidas: hecho");
            v_gateway.BuscarPathProgramaArreglo(v_datos, "", "ADM", args[2], out v_salida);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(v_salida));
            Console.WriteLine("GenerarRMT: " + v_gateway.GenerarRMT(v_datos));
            v_gateway.AsignaEmpresa(v_datos);
            Console.WriteLine("AsignaEmpresa: hecho");
            Console.WriteLine("EjecutarSQL: " + v_gateway.EjecutarSQL(v_datos, out v_salida, out v_error) + " " + Texto(v_salida) + " " + v_error);
            // The delta is the items joined with commas ("A1,B2"), and v_registros receives the
            // error count.
            Console.WriteLine("AS_ApplyUpdates: " + v_gateway.AS_ApplyUpdates("prov", string.Join(",", v_datos), 0, out v_registros, ref v_owner) + " errores " + v_registros);
            Console.WriteLine("AS_GetProviderNames: " + v_gateway.AS_GetProviderNames());
            Console.WriteLine("AS_GetParams: " + v_gateway.AS_GetParams("prov", ref v_owner));
            Console.WriteLine("AS_GetRecords: " + v_gateway.AS_GetRecords("prov", -1, out v_registros, 0, "", ref v_params, ref v_owner) + " registros " + v_registros);
            Console.WriteLine("AS_RowRequest: " + v_gateway.AS_RowRequest("prov", args[2], 0, ref v_owner));
            Console.WriteLine("AS_DataRequest: " + v_gateway.AS_DataRequest("prov", v_datos));
            // v_params is reset to a string because the ref argument of AS_GetRecords may have
            // replaced it.
            v_params = string.Join(",", v_datos);
            v_gateway.AS_Execute("prov", "UPDATE", ref v_params, ref v_owner);
            Console.WriteLine("AS_Execute: hecho");
            v_gateway.Dispose();
            return 0;
        }

        /// <summary>
        /// Arrays are joined with commas ({"A1","B2"} gives "A1,B2"). Anything else goes through
        /// Convert.ToString, which turns null into an empty string.
        /// </summary>
        private static string Texto(object p_dato)
        {
            object[] v_arreglo = p_dato as object[];
            return v_arreglo == null ? Convert.ToString(p_dato) : string.Join(",", v_arreglo);
        }
    }
}
