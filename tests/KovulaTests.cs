using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kovula.Tests
{
	public class KovulaTests
	{
		private const BindingFlags Privat = BindingFlags.Instance | BindingFlags.NonPublic;

		// Kovula.dat liegt neben Kovula.exe, wie DatenLaden den Pfad aus der CodeBase bildet.
		private static string DatDatei()
		{
			Uri pfad = new Uri(typeof(Kovula).Assembly.GetName().CodeBase);
			return Path.Combine(Path.GetDirectoryName(pfad.LocalPath), "Kovula.dat");
		}

		private static string Zeile(DateTime start, int anz)
		{
			return start + "|" + start.AddDays(14).ToString("d") + "|" + start.AddDays(14) + "|k|" + anz + "|k|0|";
		}

		private static Kovula Starten(params string[] zeilen)
		{
			File.WriteAllLines(DatDatei(), zeilen);
			Kovula kovula = new Kovula();
			kovula.Show();
			Application.DoEvents();
			return kovula;
		}

		private static object Feld(object form, string name)
		{
			return form.GetType().GetField(name, Privat).GetValue(form);
		}

		[Fact]
		public void StartLiestZyklenUndDurchschnitt()
		{
			DateTime heute = DateTime.Today;
			Kovula kovula = Starten(
				Zeile(heute.AddDays(-90), 27), Zeile(heute.AddDays(-62), 28),
				Zeile(heute.AddDays(-33), 29), Zeile(heute.AddDays(-4), 30));

			DataTable tabelle = (DataTable)Feld(kovula, "dtKovula");
			Assert.Equal(4, tabelle.Rows.Count);
			Assert.Equal("29", tabelle.Rows[2]["Anz"]);
			Assert.Equal(28.5, (double)Feld(kovula, "durchschnitt"));
			kovula.Dispose();
		}
	}
}
