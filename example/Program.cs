/*
 * Connects to the application server at the host and port given on the command line and logs in
 * with the user and password. If the login is refused, it stops. Otherwise it writes one record to
 * the Empleados provider, then reads back its error count, that provider's records and the
 * provider names, and prints each result.
 */
using System;
using AppServerGateway;

namespace Example
{
    /// <summary>
    /// Plays the Delphi client's part: creates KNmRnoco directly, as there is no COM here.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Arguments: host, port, user, password.
        /// </summary>
        static void Main(string[] args)
        {
            var knm = new KNmRnoco();
            knm.Set_Appserver(args[0], args[1]);
            object dataOut;
            string txtError;
            // ProgramLogin returns 1 on a refused login and puts the reason in txtError. The
            // program stops there because the calls below need a session that has logged in.
            if (knm.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError) == 1)
            {
                Console.WriteLine("Ingreso rechazado: " + txtError);
                return;
            }
            Console.WriteLine("Fecha del servidor: " + knm.BuscarFechaServidor());

            int errores, registros;
            object ownerData = "", parametros = DBNull.Value;
            knm.AS_ApplyUpdates("Empleados", "registro del " + DateTime.Now, 0, out errores, ref ownerData);
            Console.WriteLine("Errores al aplicar en Empleados: " + errores);
            // A Count of -1 asks for every record. parametros starts as DBNull.Value and is passed
            // by ref, so the call may replace it.
            var datos = knm.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref ownerData);
            Console.WriteLine("Registros de Empleados (" + registros + "):\n" + datos);
            Console.WriteLine("Proveedores: " + knm.AS_GetProviderNames());
            knm.Dispose();
        }
    }
}
