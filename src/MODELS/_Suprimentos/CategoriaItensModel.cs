/*
 * Reads and writes item categories in tcategoria_itens and their subcategories in
 * tsub_categoria_itens, through the MODEL base and its db handle. Callers set the working category
 * with SetCategoriaItens, or the public objeto field, before calling Salvar or Deletar, because
 * both act on that object. The base's current table stays on the parent table, except for a moment
 * inside GetSubCategoriaItensById. Subcategory lists are read and written with a filter on
 * categoria_itens_id.
 */
using Core.MVC;
using Main.OBJETOS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Main.MODELS._Suprimentos
{
    public class CategoriaItensModel : MODEL
    {
        
        public string TABELA = "tcategoria_itens";
        public string TABELA_FILHA = "tsub_categoria_itens";
        public string camposObrigatorios = "|descricao|";

        public CategoriaItens objeto = new CategoriaItens();

	    public CategoriaItensModel() 
	    {
		    MODEL_SetTabela(TABELA);
	    }

	    public List<CategoriaItens> BuscaAllCategoriaItens()
	    {
		    return db.Select<CategoriaItens>(TABELA,"",null);
	    }

	    public List<CategoriaItens> BuscaCategoriaItens(string pFiltro)
	    {
		    return MODEL_GetList<CategoriaItens>(pFiltro);
	    }

	    public List<CategoriaItens> BuscaGeralCategoriaItens(string pFiltro)
	    {
		    return MODEL_GetList<CategoriaItens>(pFiltro);
	    }

	    public void SetCategoriaItens(CategoriaItens pCategoriaItens)
	    {
		    objeto = pCategoriaItens;
	    }

        public long Salvar()
        {
            return MODEL_SalvaReturnID<CategoriaItens>(objeto);
        }

        public CategoriaItens GetCategoriaItensById(long pCategoriaItensId)
	    {
		    return MODEL_Get<CategoriaItens>(String.Format("id = {0}", pCategoriaItensId));
	    }

        public SubCategoriaItens GetSubCategoriaItensById(long pSubCategoriaItensId)
        {
            // MODEL_Get works on the table last set, so the child table is set here and the parent
            // table is set again before returning.
            MODEL_SetTabela(TABELA_FILHA);

            SubCategoriaItens subCategoria = MODEL_Get<SubCategoriaItens>(String.Format("id = {0}", pSubCategoriaItensId));

            MODEL_SetTabela(TABELA);
            return subCategoria;
        }

        public bool Deletar()
	    {
		    return db.Delete(TABELA,"id = " + objeto.id);
	    }

        internal long GetProximoCodigo()
        {
            // The next codigo comes from db.GetProximo over the whole parent table, not from the
            // loaded rows.
            return db.GetProximo("codigo", TABELA);
        }

        public List<SubCategoriaItens> BuscaSubCategoriasDeCategoria(CategoriaItens pCategoria)
        {
            return db.Select<SubCategoriaItens>(TABELA_FILHA, "*","categoria_itens_id="+pCategoria.id);
        }

        public bool SalvaSubCategorias(List<SubCategoriaItens>  pListSubCategorias, CategoriaItens pCategoria)
        {
            string filtro  = "categoria_itens_id="+pCategoria.id;
            // The filter on the parent id limits this list update to the subcategory rows of
            // pCategoria.
            return MODEL_AtualizaListaSemConfirmacao<SubCategoriaItens>(TABELA_FILHA,pListSubCategorias,filtro);

            
        }

        internal long SubCategoriaProximoCodigo(long p)
        {
            // The next subcategory codigo is taken over the whole child table, whatever the parent
            // category.
            return db.GetProximo("codigo", TABELA_FILHA);
        }
    }
}
