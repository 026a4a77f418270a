/*
 * Plain record linking a professional to a service by id, with a commission rate and an int active
 * flag.
 */
using Core;

namespace Main.OBJETOS
{
    public class ServicosProfissional
    {
        public virtual long id { get; set; }

        public virtual long profissional_id { get; set; }

        public virtual long servico_id { get; set; }

        public virtual double taxa_comissao { get; set; }

        public virtual int ativo { get; set; }

    }
}
