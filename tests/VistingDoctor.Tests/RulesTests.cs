/*
 * Runs the static helpers in Rules and Utils on fixed inputs and checks the results. It covers
 * role-id lookups for names and access flags, mobile and identity number patterns, the JSON round
 * trip used for the cache, and digit clean-up. Each fact stands alone; the only shared data is the
 * role-id constants.
 */
using VistingDoctor.Data;
using VistingDoctor.Data.Entities;
using VistingDoctor.UI;
using VistingDoctor.UI.Resx;
using Xunit;

namespace VistingDoctor.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Rules matches these ids by exact string value, so each constant must equal the stored id
        /// character for character.
        /// </summary>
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
            // A null role id is expected to give an empty name rather than throw.
            Assert.Equal("", Rules.GetRoleName(null));
            Assert.True(Rules.HasSearchAccess(Department));
            // Access is granted per role: Facility is refused search but allowed to view requests
            // on the next line.
            Assert.False(Rules.HasSearchAccess(Facility));
            Assert.True(Rules.HasViewRequestsAccess(Facility));
            Assert.True(Rules.HasGeneralAccess(Practitioner));
            Assert.True(Rules.HasGeneralAccess(Missionary));
            // Admin is refused general access, so the access flags do not nest.
            Assert.False(Rules.HasGeneralAccess(Admin));
            // Ids compare exactly, case included.
            Assert.False(Rules.IsAdmin(Admin.ToUpperInvariant()));
        }

        [Fact]
        public void Mobile_and_identity_numbers_follow_their_patterns()
        {
            Assert.True(Utils.IsValidMobile("+966551234567"));
            Assert.False(Utils.IsValidMobile("0521234567"));
            Assert.True(Utils.IsValidIqama("2012345678"));
            // The two numbers differ only in the first digit, so this pins that a leading 3 is
            // refused where a leading 2 passes.
            Assert.False(Utils.IsValidIqama("3012345678"));
        }

        [Fact]
        public void Json_written_for_the_cache_reads_back_with_its_dictionaries()
        {
            // The dictionary is included so the round trip is checked for keyed entries as well as
            // plain fields.
            var item = new VisitingDoctorItem { id = "vpr-1019", periodicEvaluations = new() { ["pe-1019-1"] = "1" } };
            var read = item.ObjectToJson().JsonToObject<VisitingDoctorItem>();
            Assert.Equal("vpr-1019", read.id);
            Assert.Equal("1", read.periodicEvaluations["pe-1019-1"]);
        }

        [Fact]
        public void Arabic_digits_become_english_keeping_leading_zeros()
        {
            // The leading zero survives, so digits are mapped one by one rather than parsed as a
            // number.
            Assert.Equal("0551234567", Utils.ConvertArabicIntegerToEnglish("٠٥٥١٢٣٤٥٦٧"));
            // The point is removed, not rounded: "12.5" becomes "125".
            Assert.Equal("125", Utils.CleanStringFromDecimalPoints("12.5"));
        }
    }
}
