// Does the desktop client's part: Client <host> <port> <user> <password> <company> <statement>
using System;

using KNmGrutuBD;

namespace Client
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // A call made before Set_Appserver is expected to fail with a COMException (see the
            // tests).
            KNmGrutu server = new KNmGrutu();
            server.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            // Login takes user and password as a two-item array, and any code other than 0 ends
            // the run before the company and statement are used.
            int r = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + r + " [" + Join(dataOut) + "] " + error);
            if (r != 0)
            {
                return;
            }

            server.AsignaEmpresa(new object[] { args[4] });
            Console.WriteLine("AsignaEmpresa: " + args[4]);

            // The statement runs under the company assigned just before it.
            r = server.EjecutarSQL(new object[] { args[5] }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + r + " [" + Join(dataOut) + "] " + error);

            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            server.Dispose();
        }

        /// <summary>
        /// Prints an object[] as items separated by a comma and a space. Anything else goes through
        /// Convert.ToString, which gives an empty string for null.
        /// </summary>
        static string Join(object data)
        {
            object[] items = data as object[];
            return items == null ? Convert.ToString(data) : string.Join(", ", items);
        }
    }
}
