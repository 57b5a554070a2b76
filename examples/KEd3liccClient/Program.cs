// Does a COM caller's part: connects, logs in, reads and runs one SQL through KEd3licc.
// Usage: mono KEd3liccClient.exe HOST PORT USER
using System;
using KEd3liccBD;

namespace KEd3liccClient
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Needs at least three arguments: host and port go to Set_Appserver here, and the user
            // name to ProgramLogin, so fewer arguments make an index outside args throw.
            KEd3licc server = new KEd3licc();
            server.Set_Appserver(args[0], args[1]);

            object loginOut;
            string loginError;
            // A nonzero result comes with its text in loginError; the run goes on to the next
            // calls either way.
            int login = server.ProgramLogin(new object[] { args[2] }, out loginOut, out loginError);
            Console.WriteLine("ProgramLogin: " + login + " " + Show(loginOut) + " " + loginError);

            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());

            int recsOut;
            object parameters = new object[] { "001" };
            object ownerData = "";
            // Against AppServer the answer is a text echo of provider, command and parameters, and
            // recsOut is the parameter count, 1 here.
            object records = server.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, "select * from empleados where codigo = :codigo", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + records + " (" + recsOut + " records)");

            object sqlOut;
            string sqlError;
            int sql = server.EjecutarSQL(new object[] { "update empleados set activo = 1" }, out sqlOut, out sqlError);
            Console.WriteLine("EjecutarSQL: " + sql + " " + Show(sqlOut) + " " + sqlError);

            // Dispose ends the session, so any later call on server fails with a COMException.
            server.Dispose();
        }

        private static string Show(object value)
        {
            // Flattens an array one level, so {"ana"} prints as "{ana}"; a null value prints as an
            // empty string.
            return value is object[] ? "{" + string.Join(", ", (object[])value) + "}" : Convert.ToString(value);
        }
    }
}
