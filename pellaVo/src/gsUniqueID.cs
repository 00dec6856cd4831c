/*
 * Classifies license keys into Product values in two ways: VerifySW by a key's first nine
 * characters, and VerifyHW by comparing a key with a checksum of a hardware string, which
 * GetUniqueID supplies. ProcessKey computes that checksum, and Piracy is the answer whenever
 * nothing matches.
 */
using System;

namespace pellaVo
{
    public static class gsUniqueID
    {
        public enum Product { OneDemo, OneRetail, ProDemo, ProRetail, ActRetail, Nano, DroidDemo, DroidRetail, ProServerDemo, ProServerRetail, Piracy }

        //Devuelve un id en función de el hardware del sistema
        public static string GetUniqueID(string origen)
        {
            // Both SystemInfo options are set on every call, before GetSystemInfo runs, so the ID
            // is always built with them on.
            SystemInfo.UseWindowsSerialNumber = true;
            SystemInfo.UseDiskDriveSignature = true;

            return SystemInfo.GetSystemInfo(origen);
        }
        /* Devuelve el tipo de producto al que corresponde una clave.
       */
        public static Product VerifyHW(string HKey, string cclave)
        {
            // Products are tried in this fixed order and the first whose computed key equals
            // cclave wins. A null cclave matches none and gives Piracy, while a null HKey throws
            // from ProcessKey.
            if (ProcessKey(Product.OneRetail, HKey) == cclave) return Product.OneRetail;
            if (ProcessKey(Product.OneDemo, HKey) == cclave) return Product.OneDemo;
            if (ProcessKey(Product.ProRetail, HKey) == cclave) return Product.ProRetail;
            if (ProcessKey(Product.ProDemo, HKey) == cclave) return Product.ProDemo;
            if (ProcessKey(Product.ActRetail, HKey) == cclave) return Product.ActRetail;
            if (ProcessKey(Product.Nano, HKey) == cclave) return Product.Nano;
            if (ProcessKey(Product.DroidDemo, HKey) == cclave) return Product.DroidDemo;
            if (ProcessKey(Product.DroidRetail, HKey) == cclave) return Product.DroidRetail;
            if (ProcessKey(Product.ProServerDemo, HKey) == cclave) return Product.ProServerDemo;
            if (ProcessKey(Product.ProServerRetail, HKey) == cclave) return Product.ProServerRetail;

            return Product.Piracy;
        }


        public static Product VerifySW(string clave)
        {
            try
            {
                // Only the first nine characters count, upper-cased, so "eges-3411" followed by
                // anything yields ProRetail. A key shorter than nine characters, or null, throws
                // inside the try and ends as Piracy.
                switch (clave.Substring(0, 9).ToUpper())
                {
                    case "EGES-3400":
                        return Product.OneDemo;
                    case "EGES-3401":
                        return Product.OneRetail;
                    case "EGES-3410":
                        return Product.ProDemo;
                    case "EGES-3411":
                        return Product.ProRetail;
                    case "EGES-3412":
                        return Product.ActRetail;
                    case "EGES-3501":
                        return Product.Nano;
                    case "EGES-3510":
                        return Product.DroidDemo;
                    case "EGES-3511":
                        return Product.DroidRetail;
                    case "EGES-3600":
                        return Product.ProServerDemo;
                    case "EGES-3601":
                        return Product.ProServerRetail;
                }
                return Product.Piracy;
            }
            catch
            {
                return Product.Piracy;
            }

        }

        /// <summary>
        /// Calcula la contraseña asociada al tipo de producto y a la información aportada en la construcción.
        /// </summary>
        /// <param name="lKind"></param>
        /// <param name="informacion"></param>
        private static string ProcessKey(Product lKind, string informacion)
        {
            // Every branch adds up the UTF-16 code units of informacion, multiplies the sum by a
            // product-specific constant and returns the decimal text. For "AB" with OneRetail, 65
            // + 66 = 131, and 131 × 8383 = 1098173. Character order does not matter, and in the
            // default unchecked context a long input can overflow to a negative number.
            int cKey = 0;
            int i = 0;
            switch (lKind)
            {
                case Product.OneRetail:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 8383;
                    return cKey.ToString();

                case Product.OneDemo:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 9543;
                    return cKey.ToString();

                case Product.ProRetail:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 9313;
                    return cKey.ToString();

                case Product.ProDemo:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 8931;
                    return cKey.ToString();

                case Product.ActRetail:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 9336;
                    return cKey.ToString();

                case Product.Nano:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 9191;
                    return cKey.ToString();

                case Product.DroidDemo:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 8557;
                    return cKey.ToString();

                case Product.DroidRetail:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 8693;
                    return cKey.ToString();

                case Product.ProServerDemo:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 8735;
                    return cKey.ToString();

                case Product.ProServerRetail:
                    for (i = 0; i < informacion.Length; i++)
                        cKey = cKey + informacion[i];
                    cKey = cKey * 8842;
                    return cKey.ToString();
            }
            // Piracy has no branch and gets an empty string here, but VerifyHW never asks for it.
            return "";
        }
    }
}
