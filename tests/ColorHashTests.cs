/*
 * Checks that ColorHash.GetHashColor gives the same colour for the same string, different colours
 * for "house" and "road 42", and red, green and blue parts each between 0 and 1.
 */
using Belmera.Utils;
using Xunit;

namespace Belmera.Game.Tests
{
    public class ColorHashTests : SceneTest
    {
        [Fact]
        public void SameStringGivesTheSameColourAndOthersDifferWithinRange()
        {
            var house = ColorHash.GetHashColor("house");
            var road = ColorHash.GetHashColor("road 42");

            Assert.Equal(house, ColorHash.GetHashColor("house"));
            Assert.NotEqual(house, road);
            foreach (var colour in new[] { house, road })
            {
                Assert.All(new[] { colour.r, colour.g, colour.b }, c => Assert.InRange(c, 0f, 1f));
            }
        }
    }
}
