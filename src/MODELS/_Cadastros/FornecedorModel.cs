/*
 * Data access for suppliers in the tfornecedores table, built on MODEL. The instance holds one
 * current Fornecedor in objeto: SetFornecedor replaces it, and Salvar and Deletar both act on
 * whatever it holds, so it must be set before either call.
 */
using System.Collections.Generic;
using System.Linq;
using Main.OBJETOS;
using Core.MVC;

namespace Main.MODELS._Cadastros
{
    public class FornecedorModel : MODEL
    {
        public string TABELA = "tfornecedores";
        /// <summary>
        /// Pipe-delimited names of required fields, handed to MODEL_SalvaUnico on every save.
        /// </summary>
        public string camposObrigatorios = "|nome|cidade_id|estado_id|tipo|";
        public Fornecedor objeto = new Fornecedor();

        public FornecedorModel()
        {
            MODEL_SetTabela(TABELA);         
        }
        public List<Fornecedor> BuscaAllFornecedores()
        {
            return db.Select<Fornecedor>(TABELA);
        }
        public List<Fornecedor> BuscaFornecedores(string pFiltro)
        {
            return MODEL_GetList<Fornecedor>(pFiltro);
        }
        public List<Fornecedor> BuscaGeralFornecedores(string pFiltro)
        {
            return MODEL_GetList<Fornecedor>(pFiltro);
        }
        public void SetFornecedor(Fornecedor pFornecedor)
        {
            objeto = pFornecedor;
        }
        public bool Salvar()
        {
            return MODEL_SalvaUnico<Fornecedor>(objeto, camposObrigatorios);
        }
        public Fornecedor GetFornecedorById(long pFornecedorId)
        {
            // Builds the condition from the id, so 42 gives "id = 42", and returns the single
            // match from MODEL_Get.
            return MODEL_Get<Fornecedor>("id = " + pFornecedorId);
        }
        public bool Deletar()
        {
            return db.Delete(TABELA, "id = " + objeto.id);
        }
        /// <summary>
        /// Retorna o próximo codigo livre
        /// </summary>
        internal long GetProximoCodigo()
        {
            return db.GetProximo("codigo", TABELA);
        }
    }
}
