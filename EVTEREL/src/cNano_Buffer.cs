using System;
using System.Collections.Generic;
         
namespace EVTEREL         
{            
   /// <summary>
   /// Holds what has been read from one Bluetooth device together with its address and the read
   /// position.
   /// </summary>
   public class cNano_Buffer
    {
    //Buffer que contiene leido      
        public  List<string> cadena;
    //Address bluetooth del dispositivo
        public  string blueAdress;
    //Indica donde hay que empezar a leer del buffer en proximos accesos
        public int offset;     

        public cNano_Buffer()      
        {
            cadena = new List<string>();
        }                
    }
}
