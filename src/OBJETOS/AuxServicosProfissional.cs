/*
 * Extends the plain ServicosProfissional record with the linked Profissional and Servico objects
 * and a bool view of the int ativo flag. GetParente and SetParente copy the five stored fields out
 * to, and in from, a plain ServicosProfissional.
 */
using Main.OBJETOS;

namespace Main.OBJETOS
{
    public class AuxServicosProfissional : ServicosProfissional
    {
        public Profissional profissional { get; set; }

        public Servico servico { get; set; }

        public bool isAtivo
        {
            get { return ativo == 1; }
            // Any true stores 1 and false stores 0, while the getter treats only 1 as active, so a
            // stored 2 reads as false.
            set { if (value) ativo = 1; else ativo = 0; }
        }

        public void SetServicoProfissional(Profissional pProfissional, Servico pServico)
        {
            // A null argument leaves the matching object and id unchanged, so either link can be
            // set on its own.
            if (pProfissional != null)
            {
                this.profissional = pProfissional;
                this.profissional_id = pProfissional.id;
            }
            if (pServico != null)
            {
                this.servico = pServico;
                this.servico_id = pServico.id;
            }
        }

        public ServicosProfissional GetParente()
        {
            // Ids come from the linked objects, not the stored id fields, so both profissional and
            // servico must be set first; after SetParente alone they are not.
            ServicosProfissional pai = new ServicosProfissional
            {
                profissional_id = this.profissional.id,
                servico_id = this.servico.id,
                taxa_comissao = this.taxa_comissao,
                ativo = this.ativo,
                id = this.id
            };
            return pai;
        }

        /// <summary>
        /// Copies only the stored fields; the linked objects keep whatever they held before.
        /// </summary>
        internal void SetParente(ServicosProfissional item)
        {
            this.profissional_id = item.profissional_id;
            this.servico_id = item.servico_id;
            this.taxa_comissao = item.taxa_comissao;
            this.ativo = item.ativo;
            this.id = item.id;
        }
    }
}
