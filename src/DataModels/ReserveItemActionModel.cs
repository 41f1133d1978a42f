/*
 * Outcome of a reserve action: a new model reads as not reserved, with empty errorCode and
 * errorDescription.
 */
using System;

namespace ixtaTro.DataModels
{
    public class ReserveItemActionModel
    {
        public bool reserved { get; set; }
        public String errorCode { get; set; }
        public String errorDescription { get; set; }

        public ReserveItemActionModel(){
            reserved = false;
            errorCode = "";
            errorDescription = "";
        }
    }
}
