/*
 * A package sold to a client, with a number, issue date, notes and a fechado flag where 1 means
 * closed. Setting obj_Cliente or obj_Pacote copies that object's id into cliente_id or pacote_id,
 * and a null assignment leaves the stored id as it was.
 */
using System;

using Core.MVC;

namespace Main.OBJETOS
{
    public class PacoteCliente
    {
        public long id { get; set; }
        public long numero { get; set; }
        public long cliente_id { get; set; }
        public long pacote_id { get; set; }
        public DateTime data_emissao { get; set; }
        public int fechado { get; set; }
        public string observacao { get; set; }

        // associação

        private Cliente _cliente;

        public Cliente obj_Cliente
        {
            get { return _cliente; }
            set {
                _cliente = value;
                if (_cliente != null)
                {
                    cliente_id = _cliente.id;
                }
            }
        }

        private Pacote _pacote;

        public Pacote obj_Pacote
        {
            get { return _pacote; }
            set
            {
                _pacote = value;
                if (_pacote != null)
                {
                    pacote_id = _pacote.id;
                }
            }
        }


        /**
         * Métodos
         */ 
        public bool isFechado()
        {
            // Any value other than 1 reads as open.
            return (this.fechado == 1);
        }

    }
}
