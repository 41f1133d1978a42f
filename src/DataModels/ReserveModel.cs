/*
 * One entry of UserModel.reserveList, with string fields titolo to copertina that the constructor
 * sets to "". coda, inizio and scadenza are kept as text, so ordering or date arithmetic needs
 * parsing first.
 */
using System;

namespace ixtaTro.DataModels
{
    public class ReserveModel
    {
        public String titolo { get; set; }
        public String inizio { get; set; }
        public String scadenza { get; set; }
        public String codbib { get; set; }
        public String coda { get; set; }
        public String biblioteca { get; set; }
        public String biblioteca_breve { get; set; }
        public String copertina { get; set; }

        public ReserveModel(){
            titolo = "";
            inizio = "";
            scadenza = "";
            codbib = "";
            coda = "";
            biblioteca = "";
            biblioteca_breve = "";
            copertina = "";
        }
    }
}
