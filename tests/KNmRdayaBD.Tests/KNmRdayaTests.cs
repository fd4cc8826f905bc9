using System;
using System.Runtime.InteropServices;
using Xunit;
namespace KNmRdayaBD.Tests
{
    public class KNmRdayaTests : IClassFixture<Servidor>, IDisposable
    {
        private readonly Servidor servidor;
        private readonly KNmRdaya cliente;

        public KNmRdayaTests(Servidor servidor)
        {
            this.servidor = servidor;
            // The fixture is built once for the class, but this constructor runs again for each
            // test, so a session is never shared between tests.
            cliente = servidor.Conectar();
        }

        // Each client holds a session of the server until it is disposed.
        public void Dispose()
        {
            cliente.Dispose();
        }

        // Creates a table of two columns under a name of the caller's own, so tests sharing the
        // server's database don't meet.
        private void CrearTabla(string tabla)
        {
            object salida;
            string error;
            // The statement has no IF NOT EXISTS, and the database lasts as long as the process,
            // so each table name can pass this assert only once.
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "CREATE TABLE " + tabla + " (codigo INTEGER, nombre TEXT)" }, out salida, out error));
            int errores;
            object owner = null;
            // The stub returns null when every line is inserted, and the test expects the client
            // to hand that back as DBNull.Value.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates(tabla, "1\tuno\n2\tdos", 0, out errores, ref owner));
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosDelUsuario()
        {
            object salida;
            string error;
            // The client is logged in a second time as "luis"; the stub stores that user for the
            // session and returns it as the only element of pDataOUT.
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "luis", "clave" }, out salida, out error));
            Assert.Equal(new object[] { "luis" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void ApplyUpdatesYGetRecords_GuardanYLeenLosRegistros()
        {
            CrearTabla("clientes");
            int leidos;
            object parametros = new object[0];
            object owner = null;
            // An empty CommandText makes the stub read the whole table, and -1 sets no limit, so
            // both rows come back in insertion order and leidos is 2.
            Assert.Equal("1\tuno\n2\tdos", cliente.AS_GetRecords("clientes", -1, out leidos, 0, "", ref parametros, ref owner));
            Assert.Equal(2, leidos);
            parametros = new object[] { 1 };
            Assert.Equal("2\tdos", cliente.AS_GetRecords("clientes", 1, out leidos, 0, "SELECT * FROM clientes WHERE codigo > ?", ref parametros, ref owner));
            // After the call the client leaves the ref Params as an empty string, which is the
            // value this assert checks.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void ApplyUpdates_DevuelveLosErroresDelServidor()
        {
            CrearTabla("errores");
            int errores;
            object owner = null;
            // The stub inserts each line on its own, so "3\ttres" is stored while "4" fails with
            // two columns expected and one given. The result is one error whose text is kept.
            object resultado = cliente.AS_ApplyUpdates("errores", "3\ttres\n4", 0, out errores, ref owner);
            Assert.Equal(1, errores);
            Assert.Contains("table errores has 2 columns but 1 values were supplied", (string)resultado);
        }

        [Fact]
        public void GetRecords_ParametroEscalarONuloYComandoNulo()
        {
            CrearTabla("escalar");
            int leidos;
            object owner = null;
            object parametros = 2;
            // A scalar 2, not an array, still binds to the single ?, so only the row with codigo 2
            // comes back.
            Assert.Equal("2\tdos", cliente.AS_GetRecords("escalar", -1, out leidos, 0, "SELECT * FROM escalar WHERE codigo = ?", ref parametros, ref owner));
            Assert.Equal("", parametros);
            parametros = DBNull.Value;
            Assert.Equal("1\tuno\n2\tdos", cliente.AS_GetRecords("escalar", -1, out leidos, 0, null, ref parametros, ref owner));
            Assert.Equal("", parametros);
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMExceptionConSuTexto()
        {
            int leidos;
            object parametros = DBNull.Value;
            object owner = null;
            // The SQLite error becomes a FaultException in the stub and reaches the caller as a
            // COMException carrying the same text.
            var ex = Assert.Throws<COMException>(() => cliente.AS_GetRecords("no_existe", -1, out leidos, 0, null, ref parametros, ref owner));
            Assert.Contains("no such table: no_existe", ex.Message);
        }

        [Fact]
        public void ProviderNamesParamsYRowRequest_DescribenElProveedor()
        {
            CrearTabla("productos");
            object owner = null;
            // Other tests add tables to the same database, so the check only looks for this name
            // among the comma-separated list.
            Assert.Contains("productos", ((string)cliente.AS_GetProviderNames()).Split(','));
            Assert.Equal("codigo\tnombre", cliente.AS_GetParams("productos", ref owner));
            // The stub matches the first column as text, so 2 selects the row "2\tdos".
            Assert.Equal("2\tdos", cliente.AS_RowRequest("productos", 2, 0, ref owner));
        }

        [Fact]
        public void Execute_EjecutaElComandoConSuParametro()
        {
            CrearTabla("borrar");
            object parametro = 1;
            object owner = null;
            cliente.AS_Execute("borrar", "DELETE FROM borrar WHERE codigo = ?", ref parametro, ref owner);
            // With row 1 deleted no record matches, and an empty packet is the empty string.
            Assert.Equal("", cliente.AS_RowRequest("borrar", 1, 0, ref owner));
        }

        [Fact]
        public void DataRequest_EnviaLosDatosOVacioSiSonNulos()
        {
            Assert.Equal("a\tb", cliente.AS_DataRequest("x", new object[] { "a", "b" }));
            // The test expects a DBNull.Value sent as Data to come back as an empty string.
            Assert.Equal("", cliente.AS_DataRequest("x", DBNull.Value));
        }

        [Fact]
        public void GenericYAsignaEmpresa_DevuelvenUsuarioEmpresaYDatos()
        {
            cliente.AsignaEmpresa(new object[] { "acme" });
            object salida;
            Assert.Equal(2, cliente.Generic(new object[] { "a", "b" }, out salida));
            // The stub puts the session's user and company ahead of the data and returns the
            // data's length: ["ana","acme","a","b"] with a count of 2.
            Assert.Equal(new object[] { "ana", "acme", "a", "b" }, salida);
            Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
            // The DBNull argument reaches the server as one element, which comes back as "", so
            // the count is 1.
            Assert.Equal(new object[] { "ana", "acme", "" }, salida);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaActual()
        {
            // Client and server share one machine, so the server's DateTime.Now falls within a
            // minute of the test's.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_RegistraElPrograma()
        {
            cliente.ActualizarSalidas("PRG01");
            object salida;
            string error;
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT usuario FROM salidas WHERE programa = ?", "PRG01" }, out salida, out error));
            Assert.Contains("ana", (object[])salida);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLaRutaDeCadaPrograma()
        {
            object salida;
            cliente.BuscarPathProgramaArreglo(new object[] { "nomina", "ventas" }, "-a", "U", "ana", out salida);
            Assert.Equal(new object[] { "nomina.exe -a", "ventas.exe -a" }, salida);
        }

        [Fact]
        public void GenerarRMT_AgregaUnaFila()
        {
            // Earlier calls may already have left rows in rmt, so the test checks that the count
            // grows by one rather than its absolute value.
            int antes = cliente.GenerarRMT(new object[] { "a", "b" });
            Assert.Equal(antes + 1, cliente.GenerarRMT(new object[] { "c" }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveLosRegistros()
        {
            object salida;
            string error;
            // "a" binds to the ?, so the one record comes back as the tab-joined line "a\tb".
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT ?, 'b'", "a" }, out salida, out error));
            Assert.Equal(new object[] { "a\tb" }, salida);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            // The test uses a client of its own so that the per-test client, still disposed in
            // Dispose, is not the one being closed.
            var propio = servidor.Conectar();
            propio.Dispose();
            var ex = Assert.Throws<COMException>(() => propio.BuscarFechaServidor());
            Assert.Contains("ObjectDisposedException", ex.Message);
        }
    }
}
