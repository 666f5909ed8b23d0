/*
 * Checks IniFile against files written by hand. Section and key lookups ignore case and return an
 * empty string for anything missing. Write replaces or appends a key without disturbing other
 * lines, and the delete calls remove only what they name. xUnit creates a new instance for each
 * test, so each test has its own path, and Dispose removes that file.
 */
using System;
using System.IO;
using Xunit;

namespace HRV2.Tests
{
    public class IniFileTests : IDisposable
    {
        readonly string path = Path.Combine(Path.GetTempPath(), "ini-" + Guid.NewGuid().ToString("N") + ".ini");

        public void Dispose() { File.Delete(path); }

        [Fact]
        public void ReadFindsKeysOfTheirSectionOnlyWithoutCaseOrEmpty()
        {
            IniFile ini = new IniFile(path);
            // The file does not exist yet, and Read still returns an empty string.
            Assert.Equal("", ini.Read("Patients", "Settings"));
            File.WriteAllText(path, "[Settings]\nPatients=2\n\n[Patients]\n; 1=comment\n1=Male^John^Smith^1970^^note^Ward\n[Ru]\nAdd new=Добавить\n");
            Assert.Equal("2", ini.Read("patients", "SETTINGS"));
            // Patients is a key of Settings, not of the Patients section.
            Assert.Equal("", ini.Read("Patients", "Patients"));
            // 2 is only a value and never a key.
            Assert.Equal("", ini.Read("2", "Settings"));
            // The "; 1=comment" line is a comment and must not be read as key 1.
            Assert.Equal("Male^John^Smith^1970^^note^Ward", ini.Read("1", "Patients"));
            Assert.Equal("Добавить", ini.Read("Add new", "Ru"));
            // KeyExists also matches the key and the section without regard to case.
            Assert.True(ini.KeyExists("ADD NEW", "ru"));
            Assert.False(ini.KeyExists("1", "Settings"));
        }

        [Fact]
        public void WriteReplacesOrAddsInItsSectionKeepingOtherLines()
        {
            File.WriteAllText(path, "; top\n[Settings]\nPatients=2\nInterval=10\n\n[Patients]\n1=a\n");
            IniFile ini = new IniFile(path);
            // Different case still updates the existing Patients line instead of adding a second
            // one.
            ini.Write("patients", "3", "settings");
            ini.Write("CoefficientECG", "2", "Settings");
            // CalculatedParameters does not exist yet, so Write creates it; the key holds U+A789,
            // and the value keeps its '^' and '|' unchanged.
            ini.Write("f-1-2024-01-05-10\uA78930.dat", "1.5^2|0.8^40^0.3|1^2", "CalculatedParameters");
            Assert.Equal("3", ini.Read("Patients", "Settings"));
            Assert.Equal("10", ini.Read("Interval", "Settings"));
            Assert.Equal("2", ini.Read("CoefficientECG", "Settings"));
            Assert.Equal("", ini.Read("CoefficientECG", "Patients"));
            Assert.Equal("a", ini.Read("1", "Patients"));
            // A fresh IniFile shows that the value reached the file.
            Assert.Equal("1.5^2|0.8^40^0.3|1^2", new IniFile(path).Read("f-1-2024-01-05-10\uA78930.dat", "CalculatedParameters"));
            // CRs are removed because written lines may end in CRLF.
            Assert.StartsWith("; top\n[Settings]\n", File.ReadAllText(path).Replace("\r", ""));
        }

        [Fact]
        public void DeleteKeyAndSectionLeaveTheRest()
        {
            File.WriteAllText(path, "[Patients]\n1=a\n2=b\n[Last]\npatient=1\nrow=0\n[Folders]\nWard=0\n");
            IniFile ini = new IniFile(path);
            ini.DeleteKey("1", "Patients");
            ini.DeleteSection("last");
            // Missing keys and sections are ignored without an error.
            ini.DeleteKey("x", "Nowhere");
            ini.DeleteSection("Nowhere");
            Assert.Equal("", ini.Read("1", "Patients"));
            Assert.Equal("b", ini.Read("2", "Patients"));
            Assert.Equal("", ini.Read("patient", "Last"));
            Assert.Equal("0", ini.Read("Ward", "Folders"));
            // Deleting a section removes its header and all of its keys, and nothing else changes.
            Assert.Equal("[Patients]\n2=b\n[Folders]\nWard=0\n", File.ReadAllText(path).Replace("\r", ""));
        }
    }
}
