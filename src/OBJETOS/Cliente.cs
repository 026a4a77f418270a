/*
 * Holds a client record plus two helpers. ChamaLista opens the client list window modally and
 * returns the client picked there, and ValidaObjeto reports the first required field left blank.
 * The name is stored as given and upper-cased only when read. ClienteException is a plain
 * exception type with the usual three constructors.
 */
using System;
using Main.MODELS._Auxiliares;
using Core.HELPERS;

namespace Main.OBJETOS
{
    public class Cliente
    {
        public Int64 id { get; set; }
        public Int64 codigo { get; set; }
        public String nome {
            get
            {
                // Stored casing is preserved and every read returns upper case, so "Ana" reads
                // back as "ANA". The backing field starts as empty text, so an unset name reads as
                // "".
                return _nome.ToUpper();
            }
            set
            {
                _nome = value;
            }
        }
        public Int64 estado_id { get; set; }
        public Int64 cidade_id { get; set; }
        public String bairro { get; set; }
        public String endereco { get; set; }
        public String email { get; set; }
        public String telefone_pri { get; set; }
        public String telefone_sec { get; set; }
        public String tipo { get; set; }
        public String cpf_cnpj { get; set; }
        public String sexo { get; set; }
        public String observacao { get; set; }
        public String url_foto { get; set; }
        public DateTime dt_nascimento { get; set; }
        public Int64 cliente_resp_id { get; set; }

        private String _nome = "";

        /// <summary>
        /// Chama a Lista de Clientes e Volta o cliente selecionado
        /// </summary>
        public static Cliente ChamaLista()
        {
            Cliente clienteSelecionado = null;
            Main.VIEWS.ListaClientesView lista = new Main.VIEWS.ListaClientesView();
            // ShowDialog blocks until the list window closes, so the selection is read only after
            // the user has finished.
            lista.ShowDialog();
            clienteSelecionado = lista.GetClienteSelecionado();
            lista.Close();
            return clienteSelecionado;
        }

        public String ValidaObjeto()
        {
            
            // Checks run in a fixed order and stop at the first blank field, returning its label.
            // The phone check returns "telefone" rather than the property name, and null means all
            // four fields are filled.
            if (this.nome == null || nome == "")
                return "nome";
            if (this.email == null || email == "")
                return "email";
            if (this.telefone_pri == null || telefone_pri =="")
                return "telefone";
            if (this.sexo == null || sexo =="")
                return "sexo";
            
          return null;
        }
    }

    public class ClienteException : Exception
    {
        public ClienteException()
            : base()
        {
        }

        public ClienteException(string msg)
            : base(msg)
        {
        }

        public ClienteException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
