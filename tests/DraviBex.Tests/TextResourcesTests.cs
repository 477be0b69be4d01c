/*
 * Checks that a key gives the German or English text for the language passed in, and that a key
 * with no text comes back unchanged.
 */
using DraviBex.Common;
using Xunit;

namespace DraviBex.Tests
{
    public class TextResourcesTests
    {
        [Fact]
        public void KeyGivesGermanOrEnglishTextAndUnknownKeyComesBackAsItself()
        {
            Assert.Equal("Willkommen", new TextResources("de").GetTextResource("frmWizard1_00_Welcome"));
            Assert.Equal("Welcome", new TextResources("en").GetTextResource("frmWizard1_00_Welcome"));
            Assert.Equal("No_Such_Key", new TextResources("de").GetTextResource("No_Such_Key"));
        }
    }
}
