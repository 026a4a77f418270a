/*
 * Tracks one service from a client's package: who performs it, when it was issued and carried out,
 * and whether it was done, where realizado 1 means done. Setting obj_Profissional or obj_Servico
 * copies its id into profissional_id or servico_id, and null leaves the id unchanged.
 */
using System;

using Core.MVC;

namespace Main.OBJETOS
{
    /**
     * Classe que representa controle de aplicaçao de servicos de pacotes por cliente.
     */
    public class ItensPacoteCliente
    {
        public long id { get; set; }
        public long pacote_cliente_id { get; set; }
        public long profissional_id { get; set; }
        public long servico_id { get; set; }
        public DateTime data_emissao { get; set; }
        public DateTime data_realizacao { get; set; }
        public int realizado { get; set; }

        // associação

        private Profissional _profissional;

        public Profissional obj_Profissional
        {
            get { return _profissional; }
            set
            {
                _profissional = value;
                if (_profissional != null)
                {
                    profissional_id = _profissional.id;
                }
            }
        }


        private Servico _servico;

        public Servico obj_Servico
        {
            get { return _servico; }
            set
            {
                _servico = value;
                if (_servico != null)
                {
                    servico_id = _servico.id;
                }
            }
        }



        /**
         * Métodos
         */
        public bool isRealizado()
        {
            // Any value other than 1, such as 0 or 2, counts as not done.
            return this.realizado == 1;
        }
    }
}
