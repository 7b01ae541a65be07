/*
 * Holds one selectable lookup entry, with text shown to the user and value kept as its identifier.
 */
using Newtonsoft.Json;

namespace VistingDoctor.Data.Entities
{
    public class LookupItem
    {
        public bool disabled { get; set; }
        public object group { get; set; }
        public bool selected { get; set; }
        public string text { get; set; }
        
        public string value { get; set; }

        /// <summary>
        /// Returning text means controls that call ToString show the label rather than the
        /// identifier.
        /// </summary>
        public override string ToString()
        {
            return text;
        }
    }
}
