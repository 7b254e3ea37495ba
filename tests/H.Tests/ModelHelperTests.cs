/*
 * Tests EnumBase, which shows an enum value by its Description attribute or, failing that, by its
 * name. It also tests the text dump of a model's properties, which three separate entry points
 * must produce identically. Pet and Dog check that the dump reads the runtime type rather than the
 * declared one.
 */
using System.ComponentModel;
using Xunit;

namespace H.Tests
{
    public enum Color
    {
        [Description("红色")]
        Red,
        Green
    }

    public class ColorEnum : EnumBase<Color>
    {
    }

    public class ModelHelperTests
    {
        public class Pet
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        public class Dog : Pet
        {
            public bool Barks { get; set; }
        }

        [Fact]
        public void EnumBaseGivesTheDescriptionOrTheName()
        {
            Assert.Equal("红色", new ColorEnum { EunmObject = Color.Red }.ToString());
            Assert.Equal("Green", new ColorEnum { EunmObject = Color.Green }.ToString());
            // A new ColorEnum with no value set holds default(Color), which is Red, the first
            // member, so it shows Red's description.
            Assert.Equal("红色", new ColorEnum().ToString());
            Assert.Equal("Green", EnumBase<Color>.GetDescriptionInfo(Color.Green));
        }

        [Fact]
        public void GetPropertiesDescriptionListsEveryPropertyOfTheRuntimeType()
        {
            // The variable is declared as Pet but holds a Dog, so "|Barks:True" appearing proves
            // the runtime type's properties are listed.
            Pet dog = new Dog { Id = 1, Barks = true };
            string description = H.Models.ModelHelper.GetPropertiesDescription(dog);
            Assert.Contains("|Id:1", description);
            // The unset Name gives "|Name:" with nothing after it.
            Assert.Contains("|Name:", description);
            Assert.Contains("|Barks:True", description);
            Assert.Equal(description, H.Database.ModelHelper.GetPropertiesDescription(dog));
            Assert.Equal(description, H.Database.ModelHelperExtensions.GetPropertiesDescription(dog));
            // An object with no public properties gives the empty string.
            Assert.Equal(string.Empty, H.Models.ModelHelper.GetPropertiesDescription(new object()));
        }
    }
}
