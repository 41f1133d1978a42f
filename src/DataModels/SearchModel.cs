/*
 * Holds a search result: state, the counts totalCount, from, to and recordCount, and a records
 * list that starts empty rather than null; nothing checks the counts against records.Count.
 */
using System;
using System.Collections.Generic;

namespace ixtaTro.DataModels
{
    public class SearchModel
    {
        public String state { get; set; }
        public int totalCount { get; set; }
        public int from { get; set; }
        public int to { get; set; }
        public int recordCount { get; set; }

        public List<RecordModel> records = new List<RecordModel> ();

        public SearchModel(){
            state = "";
            totalCount = 0;
            from = 0;
            to = 0;
            recordCount = 0;
        }
    }
}
