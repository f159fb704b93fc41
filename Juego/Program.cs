using System;

namespace Juego
{
	// dotnet run --project Juego [-- --respuestas DIR] [--escena NOMBRE]: arranca el juego y lee comandos de la entrada estándar.
	public static class Program
	{
		public static int Main(string[] args)
		{
			string respuestas = null, escena = "Preloader";
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--respuestas") respuestas = args[i + 1];
				if (args[i] == "--escena") escena = args[i + 1];
			}

			Anfitrion.Iniciar(respuestas, escena);
			string linea;
			while ((linea = Console.ReadLine()) != null)
			{
				if (linea.Trim().Length == 0) continue;
				Console.WriteLine("> " + linea);
				Console.Write(Anfitrion.Ejecutar(linea));
			}
			Anfitrion.Detener();
			return 0;
		}
	}
}
