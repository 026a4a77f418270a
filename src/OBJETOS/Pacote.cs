/*
 * A service package with a code and a description, which can check its own fields before it is
 * saved.
 */
using System;

using Core.MVC;

namespace Main.OBJETOS
{
    public class Pacote
    {
        public long id { get; set; }
        public long codigo { get; set; }
  
        /// <summary>
        /// Always returned upper-cased; a null assignment reads back as null.
        /// </summary>
        public string descricao
        {
            get { return _descricao?.ToUpper(); }
            set { _descricao = value; }
        }

        private String _descricao = "";



        /// <summary>
        /// Returns the first problem found as a message, or null when the package is valid. A code
        /// of 0 is checked first, then a null or empty description.
        /// </summary>
        public string ValidaObjeto()
        {
            if (codigo == 0)
            {
                return "Código deve ser inserido";
            }
            if (String.IsNullOrEmpty(descricao))
            {
                return "Descrição deve ser inserida";
            }
            return null;
        }

    }
}
