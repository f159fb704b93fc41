/*
 * Exercises NGUI tween and page helpers on small GameObject trees built in code with Hijo, then
 * advances the engine with Engine.Frame or Engine.Frames and checks times, positions and events;
 * xUnit makes a new instance for each test and calls Dispose afterwards, and Dispose calls
 * Engine.Reset so no object carries over to the next test.
 */
using System;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	public class Receptor : MonoBehaviour
	{
		/// <summary>
		/// Starts at -1 so that a reported page 0 can be told apart from no report at all.
		/// </summary>
		public int pagina = -1;
		/// <summary>
		/// The page test sets functionName to this method's name and eventReceiver to this object,
		/// then reads pagina to see which page was reported.
		/// </summary>
		void OnPagina(int p) { pagina = p; }
	}

	public class NGUITests : IDisposable
	{
		public void Dispose()
		{
			Engine.Reset();
		}

		/// <summary>
		/// With padre null the object becomes a scene root; otherwise it is parented before the
		/// component is added, and the new component is returned.
		/// </summary>
		static T Hijo<T>(GameObject padre, string nombre) where T : Component
		{
			GameObject go = new GameObject(nombre);
			if (padre != null) go.transform.parent = padre.transform;
			return go.AddComponent<T>();
		}

		// Un panel con tweens anidados de dos grupos y uno en un hijo inactivo: cada Play devuelve lo que tarda el más largo.
		[Fact]
		public void PlayAllTweensDevuelveLoQueTardaElTweenMasLargoDelGrupo()
		{
			TweenAlpha panel = Hijo<TweenAlpha>(null, "Panel");
			panel.duration = 0.5f;
			TweenPosition hijo = Hijo<TweenPosition>(panel.gameObject, "Hijo");
			hijo.duration = 1f;
			hijo.delay = 0.5f;
			TweenScale nieto = Hijo<TweenScale>(hijo.gameObject, "Nieto");
			nieto.duration = 3f;
			nieto.tweenGroup = 1;
			nieto.from = Vector3.zero;
			// Nine seconds would be the longest tween if it counted, so its inactive object shows
			// that inactive children are skipped.
			Hijo<TweenAlpha>(panel.gameObject, "Oculto").duration = 9f;
			panel.transform.Find("Oculto").gameObject.SetActive(false);

			// 1.5 is hijo's 0.5 delay plus its 1 second duration, longer than panel's 0.5; nieto's
			// 3 seconds is left out because it is in group 1.
			Assert.Equal(1.5f, panel.gameObject.PlayAllTweens(true, true));
			// Group 1 selects only nieto, so the result is its 3 seconds.
			Assert.Equal(3f, panel.gameObject.PlayAllTweens(false, true, 1));
			// The non-recursive version looks only at the panel's own tween: 0.5.
			Assert.Equal(0.5f, UtilidadesNGUI.PlayAllTweensNoRec(panel.gameObject, true));
			// Read straight after the calls, with no frame run, nieto's scale is Vector3.one, not
			// its from value of zero.
			Assert.Equal(Vector3.one, nieto.transform.localScale);
		}

		// Tres páginas en el grid (una inactiva en medio): Reset las numera, GotoPage centra la página y avisa.
		[Fact]
		public void UIPanelPageControllerNumeraLasPaginasYVaALaPedida()
		{
			UIPanelPageController pc = Hijo<UIPanelPageController>(null, "Paginas");
			pc.Grid = Hijo<UIGrid>(pc.gameObject, "Grid");
			pc.Grid.cellWidth = 100f;
			pc.eventReceiver = Hijo<Receptor>(null, "Receptor").gameObject;
			pc.functionName = "OnPagina";
			UIPanelPageElement[] paginas = { Hijo<UIPanelPageElement>(pc.Grid.gameObject, "0"), Hijo<UIPanelPageElement>(pc.Grid.gameObject, "1"), Hijo<UIPanelPageElement>(pc.Grid.gameObject, "2") };
			paginas[1].gameObject.SetActive(false);
			Engine.Frame();
			pc.Reset();
			// The inactive page is skipped, so page "2" is numbered 1, right after page "0".
			Assert.Equal((0, 1), (paginas[0].PageNumber, paginas[2].PageNumber));
			// With cellWidth 100 the second active page sits at x = 100.
			Assert.Equal(new Vector3(100f, 0f, 0f), paginas[2].transform.localPosition);

			pc.GotoPage(1, false);
			// GotoPage(1, false) moves the grid at once to -100, which brings the page at x = 100
			// to the centre.
			Assert.Equal(new Vector3(-100f, 0f, 0f), pc.Grid.transform.localPosition);
			Assert.Equal(1, pc.eventReceiver.GetComponent<Receptor>().pagina);

			// With true the move takes frames, so 60 frames run before the grid is checked back at
			// zero.
			pc.GotoPage(0, true);
			Engine.Frames(60);
			Assert.Equal(Vector3.zero, pc.Grid.transform.localPosition);
		}
	}
}
