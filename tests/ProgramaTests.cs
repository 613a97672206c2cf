/*
 * Tests the program-level calls of KNmRnoco against a server on port 18743, after the constructor
 * has logged in. Each test checks a return value, an out array or error text, or checks that the
 * call shows up in the server's printed trace.
 */
using System;
using Xunit;

namespace AppServerGateway.Tests
{
    public class ProgramaTests : Servidor
    {
        public ProgramaTests() : base(18743)
        {
            Ingresar();
        }

        [Fact]
        public void Generic_DevuelveResultadoYArregloDeSalida()
        {
            object dataOut;
            Assert.Equal(2, Knm.Generic(new object[] { "a", 1 }, out dataOut));
            Assert.Equal(new object[] { "a", 1 }, (object[])dataOut);

            // DBNull.Value is expected to arrive as a one-element array holding an empty string.
            // The server echoes that array and returns its length, 1.
            Assert.Equal(1, Knm.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveElRelojDelServidor()
        {
            // Both clocks belong to this machine, so a window of one minute on each side of the
            // local time is enough.
            Assert.InRange(Knm.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresa_LleganAlServidor()
        {
            Knm.ActualizarSalidas("NMPRG01");
            Knm.AsignaEmpresa(new object[] { "EMP01", 7 });
            Assert.Contains("ActualizarSalidas(NMPRG01)", Salida.ToString());
            // The trace writes an array in brackets with its items joined by ", ". That is how {
            // "EMP01", 7 } becomes [EMP01, 7].
            Assert.Contains("AsignaEmpresa([EMP01, 7])", Salida.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnaRutaPorPrograma()
        {
            object dataOut;
            Knm.BuscarPathProgramaArreglo(new object[] { "NMA", "NMB" }, "-x", "A", "usuario", out dataOut);
            // Each program name becomes name + ".exe " + pStParams: "NMA" with "-x" gives "NMA.exe
            // -x".
            Assert.Equal(new object[] { "NMA.exe -x", "NMB.exe -x" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_DevuelveElResultadoDelServidor()
        {
            // The server returns the length of the array it receives, 3 here.
            Assert.Equal(3, Knm.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveFilasOError()
        {
            object dataOut;
            string error;
            Assert.Equal(0, Knm.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
            Assert.Equal("", error);

            // An empty first element counts as missing SQL, so the result is 1 with the error
            // text.
            Assert.Equal(1, Knm.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Falta la sentencia SQL", error);
        }
    }
}
