/*
 * Switches the interface language with radioL1 and radioL2 and checks three things: the texts come
 * from Dict.ini, the choice is saved there under Languages, Selected, and message boxes follow the
 * current language.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace HRV2.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void RuTranslatesTextsAndIsKeptThenEnReturns()
        {
            using (FormHarness h = new FormHarness())
            {
                IniFile dict = new IniFile(Path.Combine(h.Folder, "Dict.ini"));
                string[] buttons = { "buttonAddNew", "buttonSearch", "buttonDelete", "buttonSavePatient" };
                Assert.Equal(new[] { "En", "Ru" }, new[] { h.Get<RadioButton>("radioL1").Text, h.Get<RadioButton>("radioL2").Text });
                h.Get<RadioButton>("radioL2").Checked = true;
                h.Pump(100);
                Assert.Equal(new[] { "Добавить", "Искать", "Удалить", "Сохранить" }, buttons.Select(b => h.Get<Button>(b).Text));
                Assert.Equal("Ru", dict.Read("Selected", "Languages"));
                // Saving an empty card triggers the missing-sex message, now in Russian.
                h.Click("buttonAddNew");
                h.Click("buttonSavePatient");
                h.Get<RadioButton>("radioL1").Checked = true;
                h.Pump(100);
                Assert.Equal(new[] { "Add new", "Search", "Delete", "Save" }, buttons.Select(b => h.Get<Button>(b).Text));
                Assert.Equal("En", dict.Read("Selected", "Languages"));
                h.Click("buttonSavePatient"); // the card keeps its patient's number
                // Messages holds the same check twice, first in Russian and then in English, for
                // the same patient number.
                Assert.Equal(new[] { "Пол пациента 1 должен быть указан.", "Sex of Patient 1 must be specified." }, h.Messages);
            }
        }
    }
}
