// Does the COM client's part, which this machine has no COM for: creates KGnFlujo as the desktop
// client would by its ProgId, logs in and makes a few calls as a Midas client would.
// Example.exe host:port serviceName user password
using System;
using System.Linq;
using KGnFlujoBD;

public static class Program
{
    private static string Show(object value)
    {
        object[] array = value as object[];
        return array == null ? Convert.ToString(value) : "[" + string.Join(", ", array.Select(Show)) + "]";
    }

    public static int Main(string[] args)
    {
        using (KGnFlujo flujo = new KGnFlujo())
        {
            flujo.Set_Appserver(args[0], args[1]);
            object login;
            string error;
            if (flujo.ProgramLogin(new object[] { args[2], args[3] }, out login, out error) != 0)
            {
                Console.WriteLine("Login refused: " + error);
                return 1;
            }
            Console.WriteLine("Login: " + Show(login));

            int errors, count;
            object owner = null, prms = null;
            object rows = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
            Console.WriteLine("AS_ApplyUpdates: " + flujo.AS_ApplyUpdates("Empleados", rows, 0, out errors, ref owner) + " errors: " + errors);
            Console.WriteLine("AS_GetProviderNames: " + Show(flujo.AS_GetProviderNames()));
            object records = flujo.AS_GetRecords("Empleados", -1, out count, 0, "", ref prms, ref owner);
            Console.WriteLine("AS_GetRecords: " + count + " rows " + Show(records));
            Console.WriteLine("BuscarFechaServidor: " + flujo.BuscarFechaServidor());
        }
        return 0;
    }
}
