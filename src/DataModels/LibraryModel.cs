/*
 * Carries one library's fields: text for codbib, names, address, contacts and each of lun to dom,
 * a position in lat and lng, an image, the int fields copie to disponibiliOra, two flags and
 * semaforo. It has no logic of its own; other code fills and reads the properties.
 */
using System;

namespace ixtaTro.DataModels
{
    public class LibraryModel
    {
        public String codbib { get; set; }
        public String descrizione { get; set; }
        public String biblioteca_breve { get; set; }
        public String biblioteca { get; set; }
        public String indirizzo { get; set; }
        public String cap { get; set; }
        public String citta { get; set; }
        public String provincia { get; set; }
        public double lat { get; set; }
        public double lng { get; set; }
        public String telefono { get; set; }
        public String fax { get; set; }
        public String email { get; set; }
        public String internet { get; set; }
        public String lun { get; set; }
        public String mar { get; set; }
        public String mer { get; set; }
        public String gio { get; set; }
        public String ven { get; set; }
        public String sab { get; set; }
        public String dom { get; set; }
        /// <summary>
        /// Set on its own: nothing in this class derives it from the lun to dom strings, so the two
        /// can disagree.
        /// </summary>
        public bool hasOpenings { get; set; }
        public String immagine { get; set; }
        public int copie { get; set; }
        public int inprestito { get; set; }
        public int prenotazioni { get; set; }
        public int prenotabili { get; set; }
        public int prestabili { get; set; }
        public int riservabili { get; set; }
        public int disponibiliOra { get; set; }
        /// <summary>
        /// Likewise independent of disponibiliOra; nothing here stops the flag and the number from
        /// contradicting each other.
        /// </summary>
        public bool hasDisponibiliOra { get; set; }
        public String semaforo { get; set; }

        /// <summary>
        /// Every string starts as "" and every number as 0, so a new model has no null text and
        /// sits at lat, lng 0, 0 until a caller sets them.
        /// </summary>
        public LibraryModel(){
            codbib = "";
            descrizione = "";
            biblioteca_breve = "";
            biblioteca = "";
            indirizzo = "";
            cap = "";
            citta = "";
            provincia = "";
            lat = 0.0;
            lng = 0.0;
            telefono = "";
            fax = "";
            email = "";
            internet = "";
            lun = "";
            mar = "";
            mer = "";
            gio = "";
            ven = "";
            sab = "";
            dom = "";
            hasOpenings = false;
            immagine = "";
            copie = 0;
            inprestito = 0;
            prenotazioni = 0;
            prenotabili = 0;
            prestabili = 0;
            riservabili = 0;
            disponibiliOra = 0;
            hasDisponibiliOra = false;
            semaforo = "";
        }
    }
}
