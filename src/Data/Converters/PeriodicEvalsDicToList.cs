/*
 * Turns a dictionary into a list of PeriodicEvalItem, one per entry in enumeration order, with the
 * key as Id and the value as Number; an empty dictionary gives an empty list.
 */
namespace VistingDoctor.Data.Converters
{
    using System.Collections.Generic;
    using VistingDoctor.Data.Entities;

    public static class PeriodicEvalsDicToList
    {
        public static List<PeriodicEvalItem> Convert(Dictionary<string, string> dictionary, string title)
        {
            var list = new List<PeriodicEvalItem>();



            foreach (var item in dictionary)
            {

                // The title gets the value appended after a space, e.g. title "Evaluation" and
                // value "3" give "Evaluation 3".
                list.Add(new PeriodicEvalItem { Title = title + " " + item.Value, Id = item.Key, Number = item.Value });


            }

            return list;

        }
    }
}
