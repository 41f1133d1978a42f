/*
 * Holds the circulation figures for one catalogue item (copy, loan, reservation and availability
 * counts) together with the libraries that hold it, and ranks those libraries for display. The
 * constructor zeroes every count and empties every string, so a new model reads as nothing
 * available. orderLocalizationLibraries is static and works on any list passed in, not only this
 * instance's libraries.
 */
using System;
using System.Collections.Generic;

namespace ixtaTro.DataModels
{
    public class CirculationModel
    {
        /// <summary>
        /// Field names for a library entry; several match this model's own counts (copie,
        /// inprestito, prenotazioni, semaforo).
        /// </summary>
        public String[] libraryFields = new String[]{"codbib", "descrizione", "biblioteca_breve", "indirizzo", "cap", "citta", "provincia", "lat", "lng", 
            "telefono", "fax", "email", "internet", "lun", "mar", "mer", "gio", "ven", "sab", "dom", "immagine", "copie", "inprestito", "prenotazioni", "semaforo"
        };

        public String state { get; set; }
        public String operation { get; set; }
        public int copie { get; set; }
        public int inprestito { get; set; }
        public int prenotazioni { get; set; }
        public int prenotabili { get; set; }
        public int prestabili { get; set; }
        public int riservabili { get; set; }
        public int disponibili { get; set; }
        public int disponibiliOra { get; set; }
        public bool hasDisponibiliOra { get; set; }

        public List<LibraryModel> libraries = new List<LibraryModel> ();
        public int countLibrary { get; set; }
        public String semaforo { get; set; }
        public LibraryModel library = new LibraryModel ();

        public CirculationModel(){
            state = "";
            operation = "";
            copie = 0;
            inprestito = 0;
            prenotazioni = 0;
            prenotabili = 0;
            prestabili = 0;
            riservabili = 0;
            disponibili = 0;
            disponibiliOra = 0;
            hasDisponibiliOra = false;
            countLibrary = 0;
            semaforo = "";
        }

        public static List<LibraryModel> orderLocalizationLibraries(List<LibraryModel> libraries){
            // Sorts a copy, so the caller's list keeps its original order.
            List<LibraryModel> orderedLibraries = new List<LibraryModel> (libraries);
            // Ranks by riservabili descending, then disponibiliOra descending, then codbib
            // ascending: riservabili 5 beats 2 whatever the other values, and two libraries tied
            // at riservabili 3 and disponibiliOra 1 fall back to codbib, putting "A10" before
            // "B02".
            orderedLibraries.Sort (delegate (LibraryModel lm1, LibraryModel lm2) {
                var res = lm2.riservabili.CompareTo(lm1.riservabili);
                if (res!=0) return res;

                res = lm2.disponibiliOra.CompareTo(lm1.disponibiliOra);
                if (res!=0) return res;

                return lm1.codbib.CompareTo (lm2.codbib);
            });
            return orderedLibraries;
        }
    }
}
