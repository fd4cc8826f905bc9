/*
 * Tests how a KNmRdaya client behaves when the host behind its session closes, and when a new host
 * opens on the same address. Each test drives a Servidor of its own, and disposing it at the end
 * of the using block aborts the last host. The tests expect calls made after the reopen to meet a
 * fresh server session that has no logged-in user.
 */
using System.Runtime.InteropServices;
using Xunit;
namespace KNmRdayaBD.Tests
{
    /// <summary>
    /// Each test closes a host of its own, so that the shared host of the other tests stays open.
    /// </summary>
    public class ReconexionTests
    {
        [Fact]
        public void ProgramLogin_SinServidorDevuelveCeroConElError()
        {
            using (var servidor = new Servidor())
            {
                var cliente = servidor.Conectar();
                servidor.Cerrar();
                object salida;
                string error;
                // With no host listening, the test expects a return of 0 together with a nonempty
                // error text, not a failure code.
                Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
                Assert.NotEmpty(error);
            }
        }

        [Fact]
        public void GetRecordsYEjecutarSQL_IngresanDeNuevoYDevuelvenSuResultado()
        {
            using (var servidor = new Servidor())
            {
                var cliente = servidor.Conectar();
                servidor.Cerrar();
                servidor.Abrir();
                int leidos;
                object parametros = new object[] { 7 };
                object owner = null;
                // The reopened host starts a new session with no user, so this succeeds only if
                // the client logs in again. The value 7 is bound to the ? and comes back as "7".
                Assert.Equal("7", cliente.AS_GetRecords("x", -1, out leidos, 0, "SELECT ?", ref parametros, ref owner));
                servidor.Cerrar();
                // A second close and reopen checks that EjecutarSQL recovers in the same way.
                servidor.Abrir();
                object salida;
                string error;
                Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 8" }, out salida, out error));
                Assert.Equal(new object[] { "8" }, salida);
            }
        }

        [Fact]
        public void Generic_TrasPerderLaSesionDaElTextoDeInactividad()
        {
            using (var servidor = new Servidor())
            {
                var cliente = servidor.Conectar();
                servidor.Cerrar();
                servidor.Abrir();
                object salida;
                var ex = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out salida));
                // Unlike GetRecords and EjecutarSQL, Generic after a lost session is expected to
                // throw, with a message ending in the inactivity text.
                Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
            }
        }

        [Fact]
        public void Reconexion_ConLoginRechazadoLanzaSuTexto()
        {
            using (var servidor = new Servidor())
            {
                // An empty user is refused by the stub's ProgramLogin, so the login the client
                // makes after the reopen fails as well. The refusal's text becomes the exception
                // message, word for word.
                var cliente = servidor.Conectar("");
                servidor.Cerrar();
                servidor.Abrir();
                object salida;
                string error;
                var ex = Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
                Assert.Equal("Debe indicar el usuario", ex.Message);
            }
        }
    }
}
