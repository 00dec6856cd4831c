/*
 * Stores a record's code, name, decimal Comensales, width and height, a decorator flag and raw
 * image bytes. RetrieveImage exposes those bytes as a stream.
 */
using System.IO;

namespace pellaVo.Persistence
{
    public class gsPuesto
    {
        private string codigo;
        public string Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }

        private string nombre;
        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        private decimal comensales;
        public decimal Comensales
        {
            get { return comensales; }
            set { comensales = value; }
        }
        
        private bool isDecorator;
        public bool IsDecorator
        {
            get { return isDecorator; }
            set { isDecorator = value; }
        }

        private decimal width;
        public decimal Width
        {
            get { return width; }
            set { width = value; }
        }
        
        private decimal height;
        public decimal Height
        {
            get { return height; }
            set { height = value; }
        }

        private byte[] imagen;
        public byte[] Imagen
        {
            get { return imagen; }
            set { imagen = value; }
        }

        /// <summary>
        /// Wraps the stored array in a new fixed-size MemoryStream over the same buffer, so no
        /// bytes are copied and writes through the stream change Imagen. With Imagen null, the
        /// MemoryStream constructor throws ArgumentNullException.
        /// </summary>
        public MemoryStream RetrieveImage()
        {
            return new MemoryStream(imagen);
        }
        
    }
}
