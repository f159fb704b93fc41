/*
 * Calls network helpers the way the game does: each request is started as a coroutine on
 * StateManager.Instance and given five frames, after which the test checks the fields the server
 * recorded and what the callback received (an ErrorRedBase and the decoded data). Every test first
 * runs five frames of a Partida so the start scene is up before StateManager.Instance is used.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	// ComunRed como lo usa el juego: una corrutina en un MonoBehaviour de la escena contra el servidor sustituto.
	public class RedTests
	{
		static void Lanzar(IEnumerator peticion)
		{
			StateManager.Instance.StartCoroutine(peticion);
			// Five frames are enough for the reply to come back and the callback to run before the
			// asserts.
			Engine.Frames(5);
		}

		[Fact]
		public void LosCamposLleganAlServidorYLaRespuestaLlegaComoT()
		{
			string r = Partida.Respuestas(("inventario/setInsertarItemEspera", """
				{ "estado": 0, "sesion": "sesion-9", "datos": { "resultadoIncorporacion": "AlgunosCupieron",
				  "inventario": { "total": 12, "items": [ { "id": 0, "iditem": 7, "cantidad": 3 } ] } } }
				"""));
			using (var p = new Partida(r))
			{
				p.Ejecutar("frames 5");
				ErrorRedBase error = null;
				InventarioEnEspera espera = null;
				Lanzar(UtilidadesRedInventario.IncorporarItemsInventario(new MaterialInventario { iditem = 7 }, (e, d) => { error = e; espera = d; }));

				var peticion = p.Peticion("inventario", "setInsertarItemEspera");
				Assert.Equal("7", peticion["iditem"]);
				// The device id and the version string are sent even though the call only gave an
				// item.
				Assert.Equal(PRINOTRA.PlatformInfo.DeviceUUID, peticion["uid"]);
				Assert.Equal(BALF_Settings.Instance.GetVersionString(false), peticion["version"]);
				Assert.True(error.isOK);
				Assert.Equal(ResultadosIncorporacionItemsEspera.AlgunosCupieron, espera.resultadoIncorporacion);
				Assert.Equal(12, espera.inventario.total);
				Assert.Equal(3, espera.inventario.items[0].cantidad);

				// la sesion que da el servidor va en las peticiones siguientes
				Lanzar(UtilidadesRedInventario.GetInventario(null));
				// The session returned by the first reply is sent with the following request.
				Assert.Equal("sesion-9", p.Peticion("inventario", "getInventario")["sesion"]);
			}
		}

		[Fact]
		public void UnaRespuestaDeErrorDaIsOKFalsoConSuCodigoYTextos()
		{
			string r = Partida.Respuestas(("inventario/getInventario", """
				{ "estado": 0, "datos": null, "error": { "codigo": 12, "titulo": "LLENO", "mensaje": "No caben", "tipoespecial": "Mensaje_Escudos" } }
				"""));
			using (var p = new Partida(r))
			{
				p.Ejecutar("frames 5");
				ErrorRedBase error = null;
				// Starts non-null, so the Assert.Null below shows the callback really passed null
				// data.
				Inventario inventario = new Inventario();
				Lanzar(UtilidadesRedInventario.GetInventario((e, d) => { error = e; inventario = d; }));

				Assert.False(error.isOK);
				// On error every field of the error object is copied, and tipoespecial is parsed
				// into its enum value.
				Assert.Equal((12, "LLENO", "No caben", EErroresEspeciales.Mensaje_Escudos), (error.codigo, error.titulo, error.mensaje, error.tipoespecial));
				Assert.Null(inventario);
			}
		}

		[Fact]
		public void UnCodigoDeEstadoLlegaAlCallbackYAPlayerPrefs()
		{
			string r = Partida.Respuestas(("inventario/getInventario", """{ "estado": -2, "error": null, "datos": null }"""));
			using (var p = new Partida(r))
			{
				p.Ejecutar("frames 5");
				string recibido = null;
				// Set before the request, so the status callback receives 0, CLOSED_GAME and an
				// error whose codigo is -2.
				ComunRed.ServerStatusCallback = (open, estado, e) => recibido = open + " " + estado + " " + e.codigo;
				ErrorRedBase error = null;
				Lanzar(UtilidadesRedInventario.GetInventario((e, d) => error = e));

				Assert.Equal("0 CLOSED_GAME -2", recibido);
				// The same status code is also kept in PlayerPrefs.
				Assert.Equal(-2, PlayerPrefs.GetInt("BeALegend.StatusCode"));
				Assert.False(error.isOK);
			}
		}

		[Fact]
		public void Md5SumDaElResumenHexadecimal()
		{
			// "abc" is the standard MD5 test vector, and the result is lowercase hex.
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", ComunRed.Md5Sum("abc"));
		}
	}
}
