/*
 * Holds one record as fourteen string properties, each set to "" by the constructor, so none is
 * null until a caller assigns one.
 */
using System;

namespace ixtaTro.DataModels
{
    public class RecordModel
    {
        public String id { get; set; }
        public String titolo { get; set; }
        public String autore { get; set; }
        public String autoreord { get; set; }
        public String editore { get; set; }
        public String edizione { get; set; }
        public String descrizione_fisica { get; set; }
        public String abstractTxt { get; set; }
        /// <summary>
        /// Kept apart from abstractTxt; nothing here derives one from the other, so the two stay in
        /// step only if the code filling the model sets both.
        /// </summary>
        public String abstractTxtTrimmed { get; set; }
        public String data1 { get; set; }
        public String resto { get; set; }
        public String ordinetitolo { get; set; }
        public String isbn { get; set; }
        public String copertina { get; set; }

        public RecordModel(){
            id = "";
            titolo = "";
            autore = "";
            autoreord = "";
            editore = "";
            edizione = "";
            descrizione_fisica = "";
            abstractTxt = "";
            abstractTxtTrimmed = "";
            data1 = "";
            resto = "";
            ordinetitolo = "";
            isbn = "";
            copertina = "";
        }
    }
}
