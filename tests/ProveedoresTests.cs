/*
 * Tests the provider calls of KNmRnoco against a server on port 18742, after a login in the
 * constructor. Records go in through Aplicar, which wraps AS_ApplyUpdates, and the tests read them
 * back or look for the call in the server's trace. The server keeps its providers in one static
 * dictionary shared by all sessions, so each test that writes uses a provider name that no other
 * test writes to.
 */
using System;
using Xunit;

namespace AppServerGateway.Tests
{
    public class ProveedoresTests : Servidor
    {
        /// <summary>
        /// Passed by ref to every call. As an empty string it prints as nothing, which is why the
        /// expected trace texts end in ", )".
        /// </summary>
        object ownerData = "";

        public ProveedoresTests() : base(18742)
        {
            Ingresar();
        }

        object Aplicar(string proveedor, string registro)
        {
            int errores;
            return Knm.AS_ApplyUpdates(proveedor, registro, 0, out errores, ref ownerData);
        }

        [Fact]
        public void AS_ApplyUpdates_DevuelveDBNullYLosRegistrosLleganAlSiguienteAS_GetRecords()
        {
            // The server returns null here, and the test expects KNmRnoco to hand that back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, Aplicar("Cargos", "uno"));
            Aplicar("Cargos", "dos");

            int registros;
            object parametros = DBNull.Value;
            var datos = Knm.AS_GetRecords("Cargos", -1, out registros, 0, "", ref parametros, ref ownerData);
            // Records are joined with "\n" in the order they were applied, and a Count of -1 takes
            // all of them: "uno" then "dos" gives "uno\ndos".
            Assert.Equal("uno\ndos", datos);
            Assert.Equal(2, registros);
        }

        [Fact]
        public void AS_GetRecords_PreparaComandoYParametros()
        {
            Aplicar("Ciudades", "Bogotá");
            int registros;
            object parametros = DBNull.Value;
            Knm.AS_GetRecords("Ciudades", -1, out registros, 0, null, ref parametros, ref ownerData);
            // A null CommandText and DBNull parameters are expected to reach the server as an
            // empty string and an empty array, printed as "" and "[]". Afterwards parametros is
            // expected to hold "".
            Assert.Contains("AS_GetRecords(Ciudades, -1, 0, , [], )", Salida.ToString());
            Assert.Equal("", parametros);

            parametros = "p1";
            Knm.AS_GetRecords("Ciudades", -1, out registros, 0, "SELECT", ref parametros, ref ownerData);
            // A single string parameter is expected to arrive wrapped in a one-element array,
            // printed as [p1].
            Assert.Contains("AS_GetRecords(Ciudades, -1, 0, SELECT, [p1], )", Salida.ToString());
            Assert.Equal("", parametros);

            parametros = new object[] { "p1", 2 };
            Knm.AS_GetRecords("Ciudades", -1, out registros, 0, "SELECT", ref parametros, ref ownerData);
            Assert.Contains("AS_GetRecords(Ciudades, -1, 0, SELECT, [p1, 2], )", Salida.ToString());
        }

        [Fact]
        public void AS_GetProviderNames_DevuelveLosProveedoresDelServidor()
        {
            Aplicar("Bancos", "uno");
            Assert.Contains("Bancos", ((string)Knm.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void PeticionesAlProveedor_DevuelvenLaRespuestaDelServidor()
        {
            Aplicar("Sedes", "uno");
            Assert.Equal("a,b", Knm.AS_DataRequest("Sedes", new object[] { "a", "b" }));
            // DBNull.Value as Data is expected to arrive as an empty array, so the joined answer
            // is "".
            Assert.Equal("", Knm.AS_DataRequest("Sedes", DBNull.Value));
            Assert.Contains("AS_DataRequest(Sedes, [])", Salida.ToString());
            // On this server AS_GetParams returns the provider's record count, which is 1 after
            // the single Aplicar.
            Assert.Equal(1, Knm.AS_GetParams("Sedes", ref ownerData));
            Assert.Equal("fila", Knm.AS_RowRequest("Sedes", "fila", 1, ref ownerData));
        }

        [Fact]
        public void AS_Execute_LlegaAlServidorConComandoYParametros()
        {
            object parametros = "p1";
            Knm.AS_Execute("Sedes", "DELETE", ref parametros, ref ownerData);
            // Unlike AS_GetRecords, AS_Execute takes Params as a single object, so "p1" prints
            // unbracketed.
            Assert.Contains("AS_Execute(Sedes, DELETE, p1, )", Salida.ToString());
        }
    }
}
