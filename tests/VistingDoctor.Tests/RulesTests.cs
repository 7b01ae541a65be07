using VistingDoctor.Data;
using VistingDoctor.UI;
using VistingDoctor.UI.Resx;
using Xunit;

namespace VistingDoctor.Tests
{
    public class RulesTests
    {
        const string Admin = "3b344c6f-a4d2-e711-9421-00155d023b01";
        const string Practitioner = "a4d24e8c-a4d2-e711-9421-00155d023b01";
        const string Department = "4a56d1ac-a4d2-e711-9421-00155d023b01";
        const string Facility = "614ea3c9-a4d2-e711-9421-00155d023b01";
        const string Missionary = "d4c48cee-8e54-4277-810d-a6c7dab3ebe7";

        [Fact]
        public void Role_ids_give_names_and_access()
        {
            Assert.Equal(AppResources.admin, Rules.GetRoleName(Admin));
            Assert.Equal(AppResources.missionary, Rules.GetRoleName(Missionary));
            Assert.Equal("", Rules.GetRoleName(null));
            Assert.True(Rules.HasSearchAccess(Department));
            Assert.False(Rules.HasSearchAccess(Facility));
            Assert.True(Rules.HasViewRequestsAccess(Facility));
            Assert.True(Rules.HasGeneralAccess(Practitioner));
            Assert.True(Rules.HasGeneralAccess(Missionary));
            Assert.False(Rules.HasGeneralAccess(Admin));
            // Ids compare exactly, case included.
            Assert.False(Rules.IsAdmin(Admin.ToUpperInvariant()));
        }

        [Theory]
        [InlineData("0551234567", true)]
        [InlineData("+966551234567", true)]
        [InlineData("00966551234567", true)]
        [InlineData("0521234567", false)]
        [InlineData("055123456", false)]
        public void Mobile_numbers_follow_the_saudi_pattern(string mobile, bool valid)
        {
            Assert.Equal(valid, Utils.IsValiMobile(mobile));
        }

        [Theory]
        [InlineData("1012345678", true)]
        [InlineData("2012345678", true)]
        [InlineData("3012345678", false)]
        [InlineData("101234567", false)]
        public void Identity_numbers_have_ten_digits_starting_1_or_2(string iqama, bool valid)
        {
            Assert.Equal(valid, Utils.IsValiIqama(iqama));
        }

        [Fact]
        public void Arabic_digits_become_english_keeping_leading_zeros()
        {
            Assert.Equal("0551234567", Utils.ConvertArabicIntegerToEnglish("٠٥٥١٢٣٤٥٦٧"));
            Assert.Equal("125", Utils.CleanStringFromDecimalPoints("12.5"));
        }
    }
}
