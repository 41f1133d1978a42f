/*
 * One entry of UserModel.rentList: string fields titolo to copertina and the flag scaduto, all ""
 * or false when constructed.
 */
using System;

namespace ixtaTro.DataModels
{
    public class RentModel
    {
        public String titolo { get; set; }
        public String dataRestituzione { get; set; }
        public String codbib { get; set; }
        public String biblioteca { get; set; }
        /// <summary>
        /// A string, not a number; nothing here ties it to scaduto.
        /// </summary>
        public String ritardo { get; set; }
        public String copertina { get; set; }
        public bool scaduto { get; set; }

        public RentModel(){
            titolo = "";
            dataRestituzione = "";
            codbib = "";
            biblioteca = "";
            ritardo = "";
            copertina = "";
            scaduto = false;
        }
    }
}
