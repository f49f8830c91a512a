/*
 * Tests range parsing and parameter-set behaviour: range text read into a RangeCollection and
 * written back, limit validation messages in PSetExtractChrom, its change events, and cloning. The
 * constructor sets the invariant UI culture so that formatted numbers and messages compare as
 * plain strings. Ranges builds every collection through the same factory call and fixes units and
 * two decimal places, which is the precision the expected strings use.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Agilent.MassSpectrometry.DataAnalysis;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    public class RangeParameterTests
    {
        public RangeParameterTests()
        {
            // xUnit constructs the class once per test, so the culture is set on the test's thread
            // before every test.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        private static RangeCollection Ranges(string text, SingleMzExpansionMode mode)
        {
            // The numeric arguments are the same for every call, so only the text and the mode
            // vary between collections.
            RangeCollection ranges = UIControlUtilities.CreateRangeCollection(text, 1.0, 0.3, 0.7, mode);
            ranges.InitializeUnitsAndPrecision(DataUnit.MassToCharge, DataValueType.Mass, DisplayPrecisionType.DecimalPlaces, 2);
            return ranges;
        }

        [Theory]
        [InlineData(SingleMzExpansionMode.Width, typeof(CenterWidthRange))]
        [InlineData(SingleMzExpansionMode.Ppm, typeof(CenterWidthPpmRange))]
        [InlineData(SingleMzExpansionMode.Asymmetric, typeof(AsymmetricRange))]
        public void CollectionTextReadsBackToAnEqualCollection(SingleMzExpansionMode mode, System.Type singleKind)
        {
            RangeCollection ranges = Ranges("500.25, 100-200.5", mode);
            // A lone value becomes the mode's single-m/z range type, while a dash pair becomes a
            // MinMaxRange.
            Assert.IsType(singleKind, ranges[0]);
            Assert.IsType<MinMaxRange>(ranges[1]);

            string text = ranges.ValueString(0, false);
            // ValueString pads to the two decimal places set in Ranges, while ExtendedValueString
            // uses five.
            Assert.Equal("500.25, 100.00-200.50", text);
            Assert.Equal("500.25000, 100.00000-200.50000", ranges.ExtendedValueString(0, false));
            // Round trip: the formatted text parses back to an equal collection, and a 0.1 change
            // in one bound makes the collections differ.
            Assert.True(ranges.Equals(Ranges(text, mode)));
            Assert.False(ranges.Equals(Ranges("500.25, 100-200.6", mode)));
            // Blank text gives an empty collection, and a non-numeric entry throws
            // FormatException.
            Assert.Equal(0, Ranges(" ", mode).Count);
            Assert.Throws<System.FormatException>(() => Ranges("100, x", mode));
        }

        [Fact]
        public void ValidateRejectsAnOutOfLimitValueWithItsMessage()
        {
            PSetExtractChrom pset = new PSetExtractChrom();
            // Default settings pass validation.
            Assert.True(pset.Validate());

            pset.IncludeMassRanges = Ranges("100-200000", SingleMzExpansionMode.Width);
            IParameter massRange = pset[PSetExtractChrom.KeyIncludeMassRange];
            Assert.False(pset.Validate());
            // 200000 is above the 100000 upper limit. The message gives the limits with two
            // decimal places and LimitString(true) with five.
            Assert.Equal("Include mass range must be between 0.00 and 100000.00.", massRange.ValidationMessage);
            Assert.Equal("between 0.00000 and 100000.00000", massRange.LimitString(true));

            // Charge state limits apply to neutral loss chromatograms only.
            pset.IncludeMassRanges = Ranges("100-200", SingleMzExpansionMode.Width);
            MinMaxRange charges = new MinMaxRange(1, 500);
            charges.PrecisionDigits = 0;
            pset.ChargeStateLimits = charges;
            // Charge limits of 1 to 500 pass while the chromatogram type is still the default.
            Assert.True(pset.Validate());
            pset.ChromatogramType = ChromType.NLC;
            Assert.False(pset.Validate());
            // Once the type is NLC, the same limits fail against the range of -100 to 100.
            Assert.Equal("Charge state limits must be between -100 and 100.", pset.ValidationMessage);
        }

        [Fact]
        public void ARealChangeFiresOnceWithItsKeysAndAnEqualValueNothing()
        {
            PSetExtractChrom pset = new PSetExtractChrom();
            List<string[]> events = new List<string[]>();
            pset.ParameterChangedEvent += (sender, args) => events.Add(args.ChangedParameterUsageKeys);

            pset.IonPolarityFilter = IonPolarity.Positive;
            pset.IonPolarityFilter = IonPolarity.Positive;
            pset.IncludeMassRanges = Ranges("100-200", SingleMzExpansionMode.Width);
            pset.IncludeMassRanges = Ranges("100-200", SingleMzExpansionMode.Width);
            pset[PSetExtractChrom.KeyDoCycleSum].Applicable = false;
            pset.MSScanTypeFilter = MSScanType.MS;

            // Assigning an equal value a second time raises nothing, and neither does switching
            // Applicable off, so only three events are recorded.
            Assert.Equal(3, events.Count);
            Assert.Equal(new[] { PSetExtractChrom.KeyIonPolarity }, events[0]);
            Assert.Equal(new[] { PSetExtractChrom.KeyIncludeMassRange }, events[1]);
            // Changing the scan type reports its own key and the m/z-of-interest filter key in one
            // event.
            Assert.Equal(new[] { PSetExtractChrom.KeyMSScanType, PSetExtractChrom.KeyMzOfInterestFilter }, events[2]);
        }

        [Fact]
        public void CloneGivesAnEqualIndependentSet()
        {
            PSetExtractChrom original = new PSetExtractChrom();
            original.ChromatogramType = ChromType.NLC;
            original.IncludeMassRanges = Ranges("100-200", SingleMzExpansionMode.Width);

            PSetExtractChrom clone = original.Clone();
            Assert.True(original.Equals(clone));

            // Adding a range to the clone leaves the original with one range, so the two do not
            // share a collection.
            clone.IncludeMassRanges.Add(new MinMaxRange(300, 400));
            Assert.Equal(1, original.IncludeMassRanges.Count);
            Assert.False(original.Equals(clone));
        }
    }
}
