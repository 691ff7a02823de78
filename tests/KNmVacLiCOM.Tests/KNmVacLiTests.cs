using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using KNmVacLiBD;
using Xunit;

namespace KNmVacLiBD.Tests
{
    //Cada prueba abre el servidor de aplicaciones (stand-in) en un puerto libre y llama a KNmVacLi como un cliente COM
    public class KNmVacLiTests : IDisposable
    {
        private readonly int g_puerto;
        private ServiceHost g_host;
        private readonly KNmVacLi g_gateway = new KNmVacLi();
        private readonly object[] g_datos = { "A1", "B2" };

        public KNmVacLiTests()
        {
            // Binding port 0 lets the system choose a free port; the listener is stopped so the
            // service host can bind that port next.
            TcpListener v_escucha = new TcpListener(IPAddress.Loopback, 0);
            v_escucha.Start();
            g_puerto = ((IPEndPoint)v_escucha.LocalEndpoint).Port;
            v_escucha.Stop();
            g_host = ServidorKactus.Abrir(g_puerto);
        }

        public void Dispose()
        {
            // Abort drops the host at once without waiting for open sessions to close.
            g_host.Abort();
        }

        private void Conectar()
        {
            object v_salida;
            string v_error;
            g_gateway.Set_Appserver("localhost", g_puerto.ToString());
            // The server rejects every call before a successful login with a "Sesion sin ingreso"
            // fault, so most tests begin here.
            Assert.Equal(0, g_gateway.ProgramLogin(new object[] { "ana" }, out v_salida, out v_error));
        }

        private void Reiniciar()
        {
            // The new host keeps no session, user or providers from the old one, while the gateway
            // still holds a channel to the old session.
            g_host.Abort();
            g_host = ServidorKactus.Abrir(g_puerto);
        }

        //Lo que el servidor escribe en su consola mientras corre p_accion
        private static string Recibido(Action p_accion)
        {
            // The server runs in this process, so its Console.WriteLine goes to the swapped
            // writer; finally restores the console even when the action throws.
            TextWriter v_consola = Console.Out;
            StringWriter v_texto = new StringWriter();
            Console.SetOut(v_texto);
            try { p_accion(); } finally { Console.SetOut(v_consola); }
            return v_texto.ToString();
        }

        [Fact]
        public void ConectaEIngresa()
        {
            object v_salida;
            string v_error;
            g_gateway.Set_Appserver("localhost", g_puerto.ToString());
            // The login answer echoes the input array, and a successful login leaves the error
            // empty rather than null.
            Assert.Equal(0, g_gateway.ProgramLogin(new object[] { "ana", "clave" }, out v_salida, out v_error));
            Assert.Equal(new object[] { "ana", "clave" }, (object[])v_salida);
            Assert.Equal("", v_error);
        }

        [Fact]
        public void Generic()
        {
            object v_salida;
            Conectar();
            Assert.Equal(2, g_gateway.Generic(g_datos, out v_salida));
            Assert.Equal(g_datos, (object[])v_salida);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Conectar();
            Assert.InRange(g_gateway.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Conectar();
            // The server logs "user call: [arguments]", with arrays in brackets and items
            // separated by ", ".
            Assert.Contains("ana ActualizarSalidas: [P01]", Recibido(() => g_gateway.ActualizarSalidas("P01")));
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            object v_salida;
            Conectar();
            g_gateway.BuscarPathProgramaArreglo(g_datos, "", "ADM", "ana", out v_salida);
            // Each item becomes TipUsua/CodUsua/item: "A1" gives "ADM/ana/A1".
            Assert.Equal(new object[] { "ADM/ana/A1", "ADM/ana/B2" }, (object[])v_salida);
        }

        [Fact]
        public void GenerarRMT()
        {
            Conectar();
            Assert.Equal(2, g_gateway.GenerarRMT(g_datos));
        }

        [Fact]
        public void AsignaEmpresa()
        {
            Conectar();
            Assert.Contains("ana AsignaEmpresa: [E1, ACME]", Recibido(() => g_gateway.AsignaEmpresa(new object[] { "E1", "ACME" })));
        }

        [Fact]
        public void EjecutarSQL()
        {
            object v_salida;
            string v_error;
            Conectar();
            Assert.Equal(0, g_gateway.EjecutarSQL(g_datos, out v_salida, out v_error));
            Assert.Equal(g_datos, (object[])v_salida);
            Assert.Equal("", v_error);
        }

        [Fact]
        public void ProveedorLecturas()
        {
            object v_owner = "o1", v_params = g_datos;
            int v_cantidad;
            Conectar();
            // Each delta is stored under its provider name in this session, so the reads below get
            // it back.
            g_gateway.AS_ApplyUpdates("clientes", new byte[] { 1, 2 }, 0, out v_cantidad, ref v_owner);
            g_gateway.AS_ApplyUpdates("pedidos", new byte[] { 3 }, 0, out v_cantidad, ref v_owner);

            Assert.Equal("clientes,pedidos", g_gateway.AS_GetProviderNames());
            Assert.Equal("clientes:o1", g_gateway.AS_GetParams("clientes", ref v_owner));
            // The stored delta for "clientes" comes back unchanged, and the record count is 1
            // because a delta was found.
            Assert.Equal(new byte[] { 1, 2 }, g_gateway.AS_GetRecords("clientes", -1, out v_cantidad, 0, "SELECT", ref v_params, ref v_owner));
            Assert.Equal(1, v_cantidad);
            Assert.Equal("A1", g_gateway.AS_RowRequest("clientes", "A1", 0, ref v_owner));
            // The answer is the item count, then a colon, then the items joined: 2 and "A1,B2"
            // give "2:A1,B2".
            Assert.Equal("2:A1,B2", g_gateway.AS_DataRequest("clientes", g_datos));
        }

        [Fact]
        public void ProveedorEscrituras()
        {
            object v_owner = "o1", v_params = "P1";
            int v_errores;
            Conectar();
            // The server returns null, and the caller is expected to receive DBNull.Value instead.
            Assert.Equal(DBNull.Value, g_gateway.AS_ApplyUpdates("clientes", new byte[] { 1 }, 0, out v_errores, ref v_owner));
            Assert.Equal(0, v_errores);
            Assert.Contains("ana AS_Execute: [clientes, DELETE, P1]", Recibido(() => g_gateway.AS_Execute("clientes", "DELETE", ref v_params, ref v_owner)));
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            object v_salida;
            Conectar();
            g_gateway.Dispose();
            // After Dispose, a call fails with a COMException whose message names
            // ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => g_gateway.Generic(g_datos, out v_salida)).Message);
        }

        [Fact]
        public void DBNullSaleComoTextoVacio()
        {
            object v_salida, v_owner = "o1", v_params = DBNull.Value;
            int v_registros;
            Conectar();
            // A DBNull.Value argument is expected to arrive as a one-item array holding "", so the
            // count is 1.
            Assert.Equal(1, g_gateway.Generic(DBNull.Value, out v_salida));
            Assert.Equal(new object[] { "" }, (object[])v_salida);
            Assert.Equal("1:", g_gateway.AS_DataRequest("clientes", DBNull.Value));
            // "clientes" was never stored in this session, so the result is null, and DBNull.Value
            // in the ref argument comes back as "".
            Assert.Null(g_gateway.AS_GetRecords("clientes", -1, out v_registros, 0, null, ref v_params, ref v_owner));
            Assert.Equal("", v_params);
        }

        [Fact]
        public void DatoQueNoEsArregloLlegaComoCOMException()
        {
            object v_salida;
            // Set_Appserver is never called here, so a string given where an array is expected
            // fails with InvalidCastException before any server call.
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => g_gateway.AS_DataRequest("clientes", "A1")).Message);
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => g_gateway.Generic("A1", out v_salida)).Message);
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMException()
        {
            object v_salida;
            g_gateway.Set_Appserver("localhost", g_puerto.ToString());
            // The server's fault text is carried into the COMException message, both for calls
            // with output and for calls without.
            Assert.Contains("Sesion sin ingreso", Assert.Throws<COMException>(() => g_gateway.Generic(g_datos, out v_salida)).Message);
            Assert.Contains("Sesion sin ingreso", Assert.Throws<COMException>(() => g_gateway.AS_GetProviderNames()).Message);
        }

        [Fact]
        public void ServidorReiniciado()
        {
            object v_salida, v_owner = "o1", v_params = "";
            string v_error;
            int v_errores;
            Conectar();
            Reiniciar();
            //Las escrituras se reconectan sin reenviarse; las lecturas se reenvian
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => g_gateway.EjecutarSQL(g_datos, out v_salida, out v_error)).Message);
            Reiniciar();
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => g_gateway.AS_ApplyUpdates("clientes", new byte[] { 1 }, 0, out v_errores, ref v_owner)).Message);
            // This call succeeds with no login fault, so the previous failed write left the
            // gateway reconnected and logged in again. The answer is empty because the new session
            // has no providers.
            Assert.Equal("", g_gateway.AS_GetProviderNames());
            Reiniciar();
            // The read is sent again after reconnecting and gives null because the restarted
            // session holds no deltas.
            Assert.Null(g_gateway.AS_GetRecords("clientes", -1, out v_errores, 0, "SELECT", ref v_params, ref v_owner));
            Reiniciar();
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => g_gateway.Generic(g_datos, out v_salida)).Message);
        }

        [Fact]
        public void IngresoSinServidorDevuelveElError()
        {
            object v_salida;
            string v_error;
            Conectar();
            g_host.Abort();
            // With no server, ProgramLogin reports the failure through its result of 1 and a
            // non-empty error text rather than throwing.
            Assert.Equal(1, g_gateway.ProgramLogin(new object[] { "ana" }, out v_salida, out v_error));
            Assert.NotEmpty(v_error);
        }

        [Fact]
        public void IngresoRechazadoAlReconectar()
        {
            object v_salida;
            string v_error;
            g_gateway.Set_Appserver("localhost", g_puerto.ToString());
            // The empty user is rejected, and after the restart the reconnect repeats that login.
            // Its rejection text becomes the whole COMException message.
            Assert.Equal(1, g_gateway.ProgramLogin(new object[] { "" }, out v_salida, out v_error));
            Reiniciar();
            Assert.Equal("Usuario no informado", Assert.Throws<COMException>(() => g_gateway.EjecutarSQL(g_datos, out v_salida, out v_error)).Message);
        }
    }
}
