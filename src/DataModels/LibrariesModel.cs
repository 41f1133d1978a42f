/*
 * Finds a library in a list by exact, case-sensitive codbib; the first match wins, and no match
 * gives null and hasLibrary false.
 */
using System;
using System.Collections.Generic;

namespace ixtaTro.DataModels
{
    public class LibrariesModel
    {
        public static LibraryModel getLibraryByCodbib(List<LibraryModel> libraries, String codbib){
            return libraries.Find (library => library.codbib == codbib);
        }

        public static bool hasLibrary(List<LibraryModel> libraries, String codbib){
            return getLibraryByCodbib (libraries, codbib) != null;
        }
    }
}
