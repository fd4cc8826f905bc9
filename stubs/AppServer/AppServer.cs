// Stand-in for the application server that KNmRdaya calls, which can't be had here: a plain
// net.tcp host of the contract over one SQLite database in memory. A provider is the table of
// that name; a packet is text, one record a line, its fields separated by tabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmRdayaBD.ServiceReference;
using Mono.Data.Sqlite;
namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmRdayaService : IKNmRdayaWCF
    {
        // One connection for the whole process, shared by every session under a lock.
        private static readonly SqliteConnection Db = Open();
        private string usuario;
        private object empresa;

        private static SqliteConnection Open()
        {
            var connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            return connection;
        }

        public static ServiceHost Start(string hostPort, string service)
        {
            var host = new ServiceHost(typeof(KNmRdayaService));
            host.AddServiceEndpoint(typeof(IKNmRdayaWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + hostPort + "/" + service);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Start(args[0], args[1]);
            Console.WriteLine("net.tcp://" + args[0] + "/" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        private void RequiereLogin()
        {
            if (usuario == null)
            {
                throw new FaultException("La sesión no ha ingresado al sistema");
            }
        }

        private static string Tabla(string provider)
        {
            return "\"" + (provider ?? "").Replace("\"", "\"\"") + "\"";
        }

        // Runs sql with values bound in order to its ? parameters, under the lock of the connection.
        private static T Ejecutar<T>(string sql, IEnumerable<object> values, Func<SqliteCommand, T> work)
        {
            lock (Db)
            {
                using (var command = new SqliteCommand(sql, Db))
                {
                    foreach (object value in values ?? new object[0])
                    {
                        command.Parameters.Add(new SqliteParameter { Value = value });
                    }
                    try
                    {
                        return work(command);
                    }
                    catch (SqliteException ex)
                    {
                        throw new FaultException(ex.Message);
                    }
                }
            }
        }

        private static List<object[]> Registros(SqliteCommand command)
        {
            var records = new List<object[]>();
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var record = new object[reader.FieldCount];
                    reader.GetValues(record);
                    records.Add(record);
                }
            }
            return records;
        }

        private static string Paquete(IEnumerable<object[]> records)
        {
            return string.Join("\n", records.Select(record => string.Join("\t", record)));
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            RequiereLogin();
            var errores = new List<string>();
            foreach (string line in ((string)Delta).Split('\n'))
            {
                string[] fields = line.Split('\t');
                string sql = "INSERT INTO " + Tabla(ProviderName) + " VALUES (" + string.Join(",", fields.Select(field => "?")) + ")";
                try
                {
                    Ejecutar(sql, fields, command => command.ExecuteNonQuery());
                }
                catch (FaultException ex)
                {
                    errores.Add(ex.Message);
                }
            }
            ErrorCount = errores.Count;
            return errores.Count == 0 ? null : string.Join("\n", errores);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RequiereLogin();
            string sql = string.IsNullOrEmpty(CommandText) ? "SELECT * FROM " + Tabla(ProviderName) : CommandText;
            var records = Ejecutar(sql, Params, Registros);
            if (Count >= 0)
            {
                records = records.Take(Count).ToList();
            }
            RecsOut = records.Count;
            return Paquete(records);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            RequiereLogin();
            return string.Join("\t", Data);
        }

        public object AS_GetProviderNames()
        {
            RequiereLogin();
            var names = Ejecutar("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name", null, Registros);
            return string.Join(",", names.Select(name => name[0]));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            RequiereLogin();
            return Ejecutar("SELECT * FROM " + Tabla(ProviderName) + " LIMIT 0", null, command =>
            {
                using (var reader = command.ExecuteReader())
                {
                    return string.Join("\t", Enumerable.Range(0, reader.FieldCount).Select(reader.GetName));
                }
            });
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            RequiereLogin();
            var records = Ejecutar("SELECT * FROM " + Tabla(ProviderName), null, Registros);
            return Paquete(records.Where(record => Convert.ToString(record[0]) == Convert.ToString(Row)));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            RequiereLogin();
            object[] values = Params == null || "".Equals(Params) ? null : new[] { Params };
            Ejecutar(CommandText, values, command => command.ExecuteNonQuery());
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = Convert.ToString(pDataIN[0]);
            if (user == "")
            {
                pDataOUT = new object[0];
                pStError = "Debe indicar el usuario";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            RequiereLogin();
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            RequiereLogin();
            Ejecutar("CREATE TABLE IF NOT EXISTS salidas (programa, usuario, fecha)", null, command => command.ExecuteNonQuery());
            Ejecutar("INSERT INTO salidas VALUES (?, ?, ?)", new object[] { pStCodProg, usuario, DateTime.Now }, command => command.ExecuteNonQuery());
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            RequiereLogin();
            pDataOUT = pArrPrograma.Select(code => (object)(code + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            RequiereLogin();
            Ejecutar("CREATE TABLE IF NOT EXISTS rmt (datos)", null, command => command.ExecuteNonQuery());
            Ejecutar("INSERT INTO rmt VALUES (?)", new object[] { string.Join("\t", pDataIN) }, command => command.ExecuteNonQuery());
            return Ejecutar("SELECT COUNT(*) FROM rmt", null, command => Convert.ToInt32(command.ExecuteScalar()));
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            RequiereLogin();
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            RequiereLogin();
            try
            {
                var records = Ejecutar((string)pDataIN[0], pDataIN.Skip(1), Registros);
                pDataOUT = records.Select(record => (object)string.Join("\t", record)).ToArray();
                pStError = "";
                return 0;
            }
            catch (FaultException ex)
            {
                pDataOUT = new object[0];
                pStError = ex.Message;
                return 1;
            }
        }
    }
}
