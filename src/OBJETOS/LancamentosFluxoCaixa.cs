/*
 * Models a cash-flow entry as settable properties, with status and credit/debit checks and two
 * ways to copy it. LancamentosFluxoCaixa holds the raw row with foreign-key ids, and GetCopia
 * clones it without its identity fields. LacamentosFluxoCaixaOBJ copies every field, including id
 * and num_lcto, and adds linked Cliente, Fornecedor, Profissional, Caixa and Comanda objects plus
 * display text. The linked objects start null and must be assigned by the caller; the display
 * getters fall back to placeholder text or zero when they are missing. HistMovCaixa_ComandaCliente
 * extends the entry with a plain comanda number and client name.
 */
using System;

namespace Main.OBJETOS
{
    public class LancamentosFluxoCaixa
    {
        public long id { get; set; }
        public long num_lcto { get; set; }
        public DateTime data_lcto { get; set; }
        public TimeSpan hora_lcto { get; set; }
        public long caixa_id { get; set; }
        public long comanda_id { get; set; }
        public long cliente_id { get; set; }
        public long fornecedor_id { get; set; }
        public double vlr_lcto { get; set; }
        /// <summary>
        /// Compared with "C" and "D" by IsCredito and IsDebito; any other value, null included,
        /// makes both of them false.
        /// </summary>
        public string ind_cred_deb { get; set; }
        public string observacao { get; set; }
        public long tipo_mvto_caixa_id { get; set; }
        /// <summary>
        /// Checked against "BLQ" and "CAN" with exact, case-sensitive string equality, so "blq"
        /// counts as neither status.
        /// </summary>
        public string status_lcto { get; set; }
        
        public long hist_mov_comanda_id { get; set; }

        public string descricao { get; set; }
        public long profissional_id { get; set; }
        public long conta_id { get; set; }

        public bool IsBloqueado()
        {
            return this.status_lcto == "BLQ";
        }

        public bool IsCancelado()
        {
            return this.status_lcto == "CAN";
        }

        public bool IsCredito()
        {
            return this.ind_cred_deb == "C";
        }

        public bool IsDebito()
        {
            return this.ind_cred_deb == "D";
        }

        /// <summary>
        /// Copies every field except id and num_lcto, which stay 0, so the copy carries no identity
        /// of the original entry; strings are shared, which is harmless because strings are
        /// immutable.
        /// </summary>
        public LancamentosFluxoCaixa GetCopia()
        {
            LancamentosFluxoCaixa result = new LancamentosFluxoCaixa 
            {
                data_lcto = this.data_lcto,
                hora_lcto = this.hora_lcto,
                caixa_id = this.caixa_id,
                comanda_id = this.comanda_id,
                cliente_id = this.cliente_id,
                fornecedor_id = this.fornecedor_id,
                vlr_lcto = this.vlr_lcto,
                ind_cred_deb = this.ind_cred_deb,
                observacao = this.observacao,
                tipo_mvto_caixa_id = this.tipo_mvto_caixa_id,
                status_lcto = this.status_lcto,
                hist_mov_comanda_id = this.hist_mov_comanda_id,
                descricao = this.descricao,
                profissional_id = this.profissional_id,
                conta_id = this.conta_id
            };

            return result;
        }
    }

    public class LacamentosFluxoCaixaOBJ : LancamentosFluxoCaixa
    {
        /// <summary>
        /// Copies all 17 base fields, id and num_lcto included; pHistMov must not be null, or the
        /// first read throws NullReferenceException. The linked objects below stay null until they
        /// are set.
        /// </summary>
        public LacamentosFluxoCaixaOBJ(LancamentosFluxoCaixa pHistMov)
        {
            this.id = pHistMov.id;
            this.num_lcto = pHistMov.num_lcto;
            this.data_lcto = pHistMov.data_lcto;
            this.hora_lcto = pHistMov.hora_lcto;
            this.caixa_id = pHistMov.caixa_id;
            this.comanda_id = pHistMov.comanda_id;
            this.cliente_id = pHistMov.cliente_id;
            this.fornecedor_id = pHistMov.fornecedor_id;
            this.vlr_lcto = pHistMov.vlr_lcto;
            this.ind_cred_deb = pHistMov.ind_cred_deb;
            this.observacao = pHistMov.observacao;
            this.tipo_mvto_caixa_id = pHistMov.tipo_mvto_caixa_id;
            this.status_lcto = pHistMov.status_lcto;
            this.hist_mov_comanda_id = pHistMov.hist_mov_comanda_id;
            this.descricao = pHistMov.descricao;
            this.profissional_id = pHistMov.profissional_id;
            this.conta_id = pHistMov.conta_id;
        }

        public Cliente cliente { get; set; }
        public Fornecedor fornecedor { get; set; }
        public Profissional profissional { get; set; }
        public Caixa caixa { get; set; }
        public Comanda comanda { get; set; }

        /// <summary>
        /// Any value other than "C" is shown as Débito, including null or empty, whereas IsDebito
        /// requires exactly "D".
        /// </summary>
        public string descricaoCredDeb
        {
            get
            {
                if (ind_cred_deb == "C")
                {
                    return "Crédito";
                }
                else
                {
                    return "Débito";
                }
            }
        }

        public string descricaoTipoMvto { get; set; }

        public string descricaoStatusLcto { get; set; }
        
        public int selecionado { get; set; }

        /// <summary>
        /// Uses only the attached Cliente object, so it shows "Sem Cliente" even when cliente_id is
        /// set but cliente was never loaded.
        /// </summary>
        public string getClienteNome
        {
            get
            {
                if (cliente != null)
                {
                    return cliente.nome;
                }
                else
                {
                    return "Sem Cliente";
                }
            }
        }

        /// <summary>
        /// Returns 0 when no Comanda object is attached, regardless of comanda_id.
        /// </summary>
        public long getComandaNumero
        {
            get
            {
                if (comanda != null)
                {
                    return comanda.num_comanda;
                }
                return 0;
            }
        }

        /// <summary>
        /// Like getClienteNome, this depends on the attached object rather than on profissional_id.
        /// </summary>
        public string getProfissionalNome
        {
            get
            {
                if (profissional != null)
                {
                    return profissional.nome;
                }
                return "Sem Profissional";
            }
        }
    }

    /// <summary>
    /// Está classe é utilizada para selecionar ou a comanda ou cliente associado
    /// a historico, para que possa ser aplicado o filtro na consulta
    /// </summary>
    public class HistMovCaixa_ComandaCliente : LancamentosFluxoCaixa
    {
        /// <summary>
        /// Kept as plain values rather than linked objects, unlike in LacamentosFluxoCaixaOBJ.
        /// </summary>
        public long num_comanda { get; set; }
        public string cliente_nome { get; set; }
    }
}
