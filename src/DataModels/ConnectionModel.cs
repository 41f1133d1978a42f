/*
 * Result envelope whose status stays "KO" until a caller sets it otherwise.
 */
using System;

namespace ixtaTro.DataModels
{
    public class ConnectionModel
    {
        public String status = "KO";
        public String errorCode = "";
        public String errorDescription = "";
        public Object data;
    }
}
