/*
 * Runs one session against the application server through KNmRdaya, in the order a COM client
 * would. It points the bridge at the server and logs in, then creates a table, writes two records
 * and prints them back, followed by the provider names and the server's date.
 */
using System;
using KNmRdayaBD;
namespace Example
{
    /// <summary>
    /// Does what a COM client of KNmRdaya does. Arguments: host:port, service, user, password.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var bridge = new KNmRdaya();
            bridge.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // A nonzero return means the login was refused: the text in error is printed and the
            // program exits with 1 before any other call.
            if (bridge.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) != 0)
            {
                Console.WriteLine(error);
                return 1;
            }
            bridge.EjecutarSQL(new object[] { "CREATE TABLE IF NOT EXISTS ejemplo (codigo INTEGER, nombre TEXT)" }, out dataOut, out error);
            int errorCount;
            object ownerData = null;
            // The delta holds two records, one per line, and each record has two fields: a code
            // and a name.
            bridge.AS_ApplyUpdates("ejemplo", "1\tuno\n2\tdos", 0, out errorCount, ref ownerData);
            int recsOut;
            object parameters = DBNull.Value;
            // In the Midas convention a Count of -1 asks for every record rather than the first
            // few.
            Console.WriteLine(bridge.AS_GetRecords("ejemplo", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Console.WriteLine(bridge.AS_GetProviderNames());
            Console.WriteLine(bridge.BuscarFechaServidor());
            // Dispose ends the bridge's use of its session, so no call may follow it.
            bridge.Dispose();
            return 0;
        }
    }
}
