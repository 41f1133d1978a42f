/*
 * The app's user: username, password, logged, a preferredLibrary that starts null, and two lists.
 */
using System;
using System.Collections.Generic;

namespace ixtaTro.DataModels
{
    public class UserModel
    {
        public String username { get; set; }
        public String password { get; set; }
        public bool logged { get; set; }
        public LibraryModel preferredLibrary { get; set; }

        /// <summary>
        /// LocalStorageService.saveUser leaves both lists out of the file, so a restored user comes
        /// back with empty lists.
        /// </summary>
        public List<RentModel> rentList = new List<RentModel> ();
        public List<ReserveModel> reserveList = new List<ReserveModel> ();

        public UserModel(){
            username = "";
            password = "";
            logged = false;
            preferredLibrary = null;
        }
    }
}
