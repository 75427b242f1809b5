/*
 * Checks how a criteria string (a mode, then '#'-separated modifiers) becomes a DataCriteria's
 * sampling mode, calculation mode and modifier bits. One test parses through a ServerConnection
 * that was never connected, and the other uses CCriteriaStringModifier directly, passing one
 * criteria value by ref from call to call.
 */
using Oblafen.Historian.ClientAccess.API;
using Xunit;

namespace Historian.Tests
{
    public class CriteriaTests
    {
        [Fact]
        public void CriteriaFromStringWhenNotConnectedParsesLocally()
        {
            // This connection is never connected, so the string is parsed in the client. A
            // connected parse of an unknown mode faults instead of returning false.
            var connection = new ServerConnection(new ConnectionProperties());
            var criteria = new DataCriteria();

            Assert.True(connection.IQueryModifiers.CriteriaFromString("interp#onlygood", ref criteria));
            Assert.Equal(DataCriteria.SamplingModeType.Interpolated, criteria.SamplingMode);
            Assert.Equal(1L, criteria.QueryModifiers);
        }

        [Fact]
        public void CriteriaStringModifierRules()
        {
            var modifier = new CCriteriaStringModifier();

            // A calculation code selects calculated sampling; each modifier sets its own bit.
            var criteria = new DataCriteria { QueryModifiers = 64 };
            // The starting 64 is replaced, not kept. ONLYGOOD gives 1, INCLUDEDELETED gives 4, and
            // the repeated ONLYGOOD adds nothing, so the result is 1 | 4 = 5.
            Assert.True(modifier.CriteriaFromString("AVG#ONLYGOOD#INCLUDEDELETED#ONLYGOOD", ref criteria));
            Assert.Equal(DataCriteria.SamplingModeType.Calculated, criteria.SamplingMode);
            Assert.Equal(DataCriteria.CalculationModeType.Average, criteria.CalculationMode);
            Assert.Equal(5L, criteria.QueryModifiers);

            // A leading '#' keeps the modes and applies only the modifiers.
            Assert.True(modifier.CriteriaFromString("#INCLUDEBAD", ref criteria));
            Assert.Equal(DataCriteria.SamplingModeType.Calculated, criteria.SamplingMode);
            // The earlier 5 is replaced by INCLUDEBAD's 32 rather than combined with it.
            Assert.Equal(32L, criteria.QueryModifiers);

            // An unknown mode fails and applies no modifier.
            Assert.False(modifier.CriteriaFromString("NOSUCHMODE#ONLYGOOD", ref criteria));
            // The failed call leaves the 32 from the previous call untouched.
            Assert.Equal(32L, criteria.QueryModifiers);
        }
    }
}
