/*
 * Pairs an integer condition code with the list of libraries it applies to.
 */
using System.Collections.Generic;
using ixtaTro;

namespace ixtaTro.DataModels
{
    public class ReserveItemActionEvaluationModel
    {
        public int condition { get; set; }
        public List<LibraryModel> libraries { get; set; }
    }
}
