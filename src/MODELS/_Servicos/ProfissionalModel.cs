/*
 * Reads and writes professionals in tprofissionais and their service links in
 * tservicos_profissional, building SQL filters from ids and flags. Saving takes two calls:
 * SetProfissional stores the record in a field, and Salva later writes it, checking the
 * pipe-delimited required fields. Deleting is refused when the professional appears in order items
 * or schedules; otherwise the professional's service links are removed as well. Link queries feed
 * the commission lookup, where a link's own rate takes precedence over the professional's rate and
 * then the service's rate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.DATABASE;
using Core.HELPERS;
using Core.MVC;
using Main.OBJETOS;
using Main.VIEWS;

namespace Main.MODELS._Servicos
{
    public class ProfissionalModel : MODEL
    {
        private string TABELA = "tprofissionais";
        /// <summary>
        /// Each field name sits between pipes, with a pipe on both sides, and the whole string is
        /// passed to the base save as the required set.
        /// </summary>
        private string camposObrigatorios = "|nome|cidade_id|estado_id|tipo|telefone|";
        /// <summary>
        /// Holds the record set by SetProfissional until Salva writes it; Salva uses whatever
        /// record was set last.
        /// </summary>
        public Profissional profissional;

        public ProfissionalModel()
        {
            this.MODEL_SetTabela(TABELA);
        }

        /// <summary>
        /// By default only active rows are returned; passing true leaves the filter null, so every
        /// row is read.
        /// </summary>
        internal IEnumerable GetAll(bool pBuscaInativos = false)
        {
            string filtro = null;

            if (!pBuscaInativos)
                filtro = " ativo = 1";

            return db.Select<Profissional>(TABELA, filtro: filtro);
        }

        /// <summary>
        /// Both general searches share the base list search and differ only in the fixed ativo
        /// condition.
        /// </summary>
        internal List<Profissional> GetListProfissionais(string pBuscaGeral)
        {
            return this.MODEL_GetList<Profissional>(pBuscaGeral, "ativo = 1");
        }

        internal List<Profissional> GetListProfissionais(Profissional pProfissional)
        {
            return this.MODEL_GetList<Profissional>(pProfissional);
        }

        internal List<Profissional> GetListProfissionaisInativos(string pBuscaGeral)
        {
            return this.MODEL_GetList<Profissional>(pBuscaGeral, "ativo = 0");
        }

        public void SetProfissional(Profissional pProfissional)
        {
            this.profissional = pProfissional;
        }

        internal bool Salva()
        {
            try
            {
                // Any failure is rethrown as ProfissionalException carrying only the message, so
                // the original exception type and stack are not kept.
                return this.MODEL_SalvaUnico<Profissional>(this.profissional, this.camposObrigatorios);
            }
            catch (Exception ex)
            {
                throw new ProfissionalException(ex.Message);
            }
        }

        internal void Deleta(Profissional pProfissional)
        {
            string msg;

            // Order items are checked before schedules, so a professional with both gets only the
            // order-items message; in either blocked case nothing is deleted.
            if (db.ForeignKey(pProfissional.id, "titens_comanda", "profissional_id"))
            {
                msg = "Profissional não pode ser excluído, pois existem registros em uma ou mais comandas.";
                Mensagem.Show(msg);
            }
            else if (db.ForeignKey(pProfissional.id, "thorarios", "profissional_id"))
            {
                msg = "Profissional não pode ser excluído, pois existem horarios registrados.";
                Mensagem.Show(msg);
            }
            else
            {
                // The service links are removed only after the base delete reports success, so a
                // refused or failed delete leaves them in place.
                if (this.MODEL_Deleta<Profissional>(pProfissional))
                {
                    // Deletando vinculos com serviços
                    db.ForeignKeyDeleteCascade(pProfissional.id, this.TABELA, "id", "tservicos_profissional", "profissional_id");
                }
            }
        }

        /// <summary>
        /// pAtivo is compared directly with the ativo column, so 1 returns active links and 0
        /// returns inactive ones; the overload below ignores ativo.
        /// </summary>
        internal List<ServicosProfissional> GetServicos(Profissional pProfissional, int pAtivo)
        {
            return db.Select<ServicosProfissional>("tservicos_profissional", filtro: "profissional_id = " + pProfissional.id + " AND ativo = " + pAtivo);
        }

        internal List<ServicosProfissional> GetServicos(Profissional pProfissional)
        {
            return db.Select<ServicosProfissional>("tservicos_profissional", filtro: "profissional_id = " + pProfissional.id);
        }

        internal List<Servico> GetServicosDoProfissional(Profissional pProfissional)
        {
            string[] tabelas = new string[]
            {
                "tservicos",
                "tservicos_profissional" 
            };

            string[] joins = new string[]
            {
                "tservicos_profissional.servico_id = tservicos.id"
            };

            // Only service columns are returned, one row per link, and the link's ativo flag is
            // not checked.
            return db.SelectJoin<Servico>("tservicos.*", tabelas, joins, "tservicos_profissional.profissional_id = " + pProfissional.id);
        }

        internal double GetPercentualComissao(Profissional profissional, Servico servico)
        {
            // Rate precedence is a non-zero link rate first, then a non-zero professional rate,
            // then the service rate. With link 0, professional 10 and service 5 the result is 10.
            // A missing link counts the same as a zero rate.
            List<ServicosProfissional> list = db.Select<ServicosProfissional>("tservicos_profissional", filtro: "profissional_id = " + profissional.id);
            ServicosProfissional sp = list.Where(x => x.servico_id == servico.id).FirstOrDefault();

            if (sp != null && sp.taxa_comissao != 0)
            {
                return sp.taxa_comissao;
            }
            else if(profissional.taxa_comissao != 0)
            {
                return profissional.taxa_comissao;
            }

            return servico.taxa_comissao;
        }

        internal ServicosProfissional GetServico(long pProfissionalId, long pServico_id, int pAtivo = 1)
        {
            // Returns the single link for this professional and service, by default only when that
            // link is active.
            return db.SelectOneRow<ServicosProfissional>("tservicos_profissional", filtro: "profissional_id = " + pProfissionalId + " AND servico_id = " + pServico_id + " AND ativo = " + pAtivo);
        }

        internal void DeletaVinculoServico(ServicosProfissional pSP)
        {
            if (pSP == null)
                return;

            // Nothing is deleted unless the user confirms, and a null link returns before any
            // prompt is shown.
            if (Mensagem.ConfirmaDelete())
            {
                db.Delete("tservicos_profissional", pSP);

                Mensagem.DeleteSucesso();
            }
        }

        internal bool SetServico(ServicosProfissional pServProf)
        {
            try
            {
                // Writes without a confirmation prompt, keyed on the id column; success always
                // returns true, and failure surfaces as ServicosProfissionalException.
                this.MODEL_SalvaSemConfirmacao<ServicosProfissional>("tservicos_profissional", pobjeto: pServProf, pcpchave: "id");

                return true;
            }
            catch (Exception ex)
            {
                throw new ServicosProfissionalException(ex.Message);
            }
        }

        internal bool FazEsteServico(Profissional pProfissional, long pServico_id)
        {
            // True only when exactly one link row exists, whatever its ativo value; no row or two
            // rows give false.
            return 1 == db.Count("tservicos_profissional", "profissional_id = " + pProfissional.id + " AND servico_id = " + pServico_id);
        }

        internal double TaxaServico(Profissional pProfissional, long pServico_id)
        {
            try
            {
                // Reads just the taxa_comissao column of the matching link.
                return db.SelectOneRow<double>("tservicos_profissional", "taxa_comissao", "profissional_id = " + pProfissional.id + " AND servico_id = " + pServico_id);
            }
            catch (Exception ex)
            {
                throw new ServicosProfissionalException(ex.Message);
            }
        }

        public string[] GetArrStringProfissionais()
        {
            try
            {
                int count = 0;
                // The array is sized from a count of all rows, active or not, and filled in select
                // order. Each entry joins code and name with no separator, so code 7 and name ANA
                // give "7ANA".
                string[] arrRetorno = new string[db.Count(TABELA, "1=1")];
                foreach (Profissional prof in db.Select<Profissional>(TABELA))
                {
                    arrRetorno[count] = prof.codigo + prof.nome;
                    count++;
                }

                return arrRetorno;
            }
            catch (Exception)
            {
                throw;
            }
        }

        internal List<Profissional> GetProfissionaisParaServico(long pServicoId)
        {
            // Only the listed columns are selected, and only links marked active count; the
            // service id is formatted straight into the text.
            string sql = String.Format(@"SELECT prof.id,
                                           prof.cidade_id,
                                           prof.estado_id,
                                           prof.codigo,
                                           prof.nome,
                                           prof.bairro,
                                           prof.endereco,
                                           prof.email,
                                           prof.telefone_pri,
                                           prof.telefone_sec,
                                           prof.tipo,
                                           prof.cpf_cnpj,
                                           prof.sexo,
                                           prof.observacao,
                                           prof.url_foto
                                      FROM tprofissionais prof
                                         , tservicos_profissional srv_prof
                                     WHERE srv_prof.profissional_id = prof.id
                                       AND srv_prof.servico_id = {0} 
                                       AND srv_prof.ativo = 1;", pServicoId);

            return this.MODEL_GetListFromSQL<Profissional>(sql);
        }

        internal Profissional GetProfissionalByCodigo(long pProfissionalCodigo)
        {
            return base.MODEL_Get<Profissional>("codigo =  " + pProfissionalCodigo);
        }

        internal Profissional GetProfissionalById(long pProfissionalId)
        {
            return base.MODEL_Get<Profissional>("id = " + pProfissionalId);
        }

        internal long GetProximoCodigo()
        {
            return db.GetProximo("codigo", this.TABELA);
        }

        /// <summary>
        /// Lista de profissionais para buscar e retornar o profissional selecionado
        /// </summary>
        /// <returns></returns>
        public Profissional ListaSelecao(string pColunas, string pFiltro = null, string pWhere = null, string pOrderBy = null)
        {
            // Column names are split on commas without trimming, so "codigo, nome" yields "codigo"
            // and " nome".
            string[] arrCampos = pColunas.Split(',');

            ListaParaSelecaoView listaBusca = new ListaParaSelecaoView();
            // The as cast returns null when the list returns nothing or returns something that is
            // not a Profissional.
            return listaBusca.ShowLista<Profissional>(this, arrCampos, pFiltro, pWhere, pOrderBy) as Profissional;
        }
    }
}
