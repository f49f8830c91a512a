/*
 * Tests DataItemQueryBuilder matching, the text of UserMessage, and parameter-set lookup in
 * QualDAMethod. Select applies a query to plain dictionaries by handing Matches a lookup that
 * returns null for absent names, so conditions can be tested without real data items. Each query
 * test adds conditions step by step and checks which of the same item set remains.
 */
using System.Collections.Generic;
using System.Linq;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    public class DataItemQueryBuilderTests
    {
        private static Dictionary<string, string> Item(string group, string type, string visible)
        {
            return new Dictionary<string, string> { { "Group", group }, { "ItemType", type }, { "Visible", visible } };
        }

        private static List<Dictionary<string, string>> Select(DataItemQueryBuilder query, params Dictionary<string, string>[] items)
        {
            // Keeps the items in input order, so the assertions compare ordered lists.
            return items.Where(item => query.Matches(name => item.ContainsKey(name) ? item[name] : null)).ToList();
        }

        [Fact]
        public void TwoConditionsSelectOnlyItemsMeetingBoth()
        {
            var both = Item("Compound", "Compound", "True");
            // byNumber stores its group as the enum's number; the first assertion shows it still
            // meets the group condition.
            var byNumber = Item(((int)ItemGroup.Compound).ToString(), "Compound", "False");
            var otherGroup = Item("UserSpectra", "Compound", "True");
            var otherType = Item("Compound", "Spectrum", "True");
            DataItemQueryBuilder query = new DataItemQueryBuilder();
            query.AddCondition(DataItemXMLAttrs.SourceGroup, CompareOptions.StrEqual, ItemGroup.CompoundGroup);
            query.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.Compound);

            // The two conditions must both hold, which excludes the item of the other group and
            // the item of the other type.
            Assert.Equal(new[] { both, byNumber }, Select(query, both, byNumber, otherGroup, otherType));

            // The added visibility condition drops byNumber, whose Visible is False.
            query.AddCondition(DataItemXMLAttrs.DataItemIsVisible, CompareOptions.Equal, true);
            Assert.Equal(new[] { both }, Select(query, both, byNumber, otherGroup, otherType));

            query.ClearConditions();
            // ClearConditions leaves an empty query, which matches all four items.
            Assert.Equal(4, Select(query, both, byNumber, otherGroup, otherType).Count);
        }

        [Fact]
        public void LeastConditionsNeedOneOfThemAndNotEqualToExcludes()
        {
            var whole = new Dictionary<string, string> { { "SpecType", "WholeChromXRange" }, { "Group", "UserSpectra" } };
            var deconv = new Dictionary<string, string> { { "SpecType", "MassSpectrum" }, { "Group", "Deconvolution" } };
            var other = new Dictionary<string, string> { { "SpecType", "Peaks" }, { "Group", "UserSpectra" } };
            DataItemQueryBuilder query = new DataItemQueryBuilder();
            // Least conditions need only one of them to hold: whole meets a SpecType condition and
            // deconv the group one, while other meets none.
            query.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Least, SpecType.WholeChromXRange);
            query.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Least, SpecType.ChromXMaxPeakHeightRange);
            query.AddCondition(DataItemXMLAttrs.DataItemGroup, CompareOptions.Least, ItemGroup.Deconvolution);

            Assert.Equal(new[] { whole, deconv }, Select(query, whole, deconv, other));

            // A NotEqualTo condition applies on top of the Least set and excludes deconv by its
            // group.
            query.AddCondition(DataItemXMLAttrs.Group, CompareOptions.NotEqualTo, ItemGroup.Deconvolution);
            Assert.Equal(new[] { whole }, Select(query, whole, deconv, other));
        }
    }

    public class UserMessageTests
    {
        [Fact]
        public void MessageIsTheTextOfItsEnumValueWithTheArguments()
        {
            // The enum value selects the text, and 3 and 7 fill its two placeholders.
            UserMessage message = new UserMessage(0, string.Empty, ProgramModule.Qualitative,
                ReportGeneratorMessages.Showing_0_of_Total_1_Cpds, 3, 7);
            Assert.Equal("Showing 3 of 7 compounds", message.Message);

            // The exception's Message is the text of the wrapped UserMessage.
            MSDAApplicationException exception = new MSDAApplicationException(new UserMessage(0, string.Empty,
                ProgramModule.Report, ReportGeneratorMessages.FileAccessFailedWithError_0, "disk full"));
            Assert.Equal("The report file could not be accessed: disk full", exception.Message);
        }
    }

    public class QualDAMethodTests
    {
        [Fact]
        public void GivesBackTheParameterSetStoredUnderAKey()
        {
            PSetIntegratorSelection integrator = new PSetIntegratorSelection();
            integrator.UseRTEIntegrator = true;
            PSetReportTemplateSelection templates = new PSetReportTemplateSelection();
            // MethodName is the last segment of the path, Default.m.
            QualDAMethod method = new QualDAMethod("/methods/Default.m", false, new IParameterSet[] { integrator, templates });

            Assert.Same(templates, method[QualDAMethod.ParamKeyReportStyleselection]);
            Assert.Same(integrator, method["IntegratorSelection"]);
            // A key with no loaded set gives null.
            Assert.Null(method["FormulaCalculator"]);
            Assert.Equal("Default.m", method.MethodName);

            // The method report walks the loaded sets and writes each set's parameters.
            IParameterSetEnumerator sets = method.GetLoadedParameterSets();
            // Reset comes before the walk. The first set holds one parameter, with value True, and
            // there are exactly two sets.
            sets.Reset();
            Assert.True(sets.MoveNext());
            Assert.Equal("True", sets.ParameterSet.Single().ValueString);
            Assert.True(sets.MoveNext());
            Assert.False(sets.MoveNext());
        }
    }
}
