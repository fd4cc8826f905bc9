using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using AppServer;
using KNmRdayaBD;
using Xunit;
// Mono reads the ServiceModel configuration without a lock the first time a host or channel is
// made, so test classes that start theirs side by side can fail; they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
namespace KNmRdayaBD.Tests
{
    /// <summary>
    /// Hosts the stand-in application server in the test's own process on a free port of 127.0.0.1.
    /// </summary>
    public class Servidor : IDisposable
    {
        public const string Servicio = "KNmRdaya";
        public readonly string Direccion;
        private ServiceHost host;

        public Servidor()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Direccion = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Abrir();
        }

        public void Abrir()
        {
            host = KNmRdayaService.Start(Direccion, Servicio);
        }

        public void Cerrar()
        {
            host.Close();
        }

        /// <summary>A client as a COM program makes one: Set_Appserver, then ProgramLogin.</summary>
        public KNmRdaya Conectar(string usuario = "ana")
        {
            var cliente = new KNmRdaya();
            cliente.Set_Appserver(Direccion, Servicio);
            object salida;
            string error;
            cliente.ProgramLogin(new object[] { usuario, "clave" }, out salida, out error);
            return cliente;
        }

        public void Dispose()
        {
            host.Abort();
        }
    }
}
