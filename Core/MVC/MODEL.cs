using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Core.AppConfig;
using Core.DATABASE;
using Core.EXCEPTIONS;
using Core.HELPERS;

namespace Core.MVC
{
    /// <summary>
    /// Base dos models: lê e grava objetos na tabela definida por MODEL_SetTabela (as propriedades
    /// com nome de coluna), e prepara o servidor e a estrutura do banco no início do sistema.
    /// Os métodos sem "SemConfirmacao" perguntam ao usuário antes de gravar ou excluir.
    /// </summary>
    public class MODEL
    {
        /// <summary>
        /// Acesso direto ao banco.
        /// </summary>
        public MysqlConnect db = new MysqlConnect();

        private string tabela;

        private static readonly HashSet<string> tiposTexto = new HashSet<string> { "char", "varchar", "text", "tinytext", "mediumtext", "longtext" };
        private static readonly HashSet<string> tiposNumero = new HashSet<string> { "tinyint", "smallint", "mediumint", "int", "bigint", "decimal", "float", "double" };

        /// <summary>
        /// Define a tabela em que o model lê e grava.
        /// </summary>
        public void MODEL_SetTabela(string pTabela)
        {
            tabela = pTabela;
        }

        private string Tabela
        {
            get
            {
                if (string.IsNullOrWhiteSpace(tabela))
                    throw new ModelException("Tabela do model " + GetType().Name + " não definida.");
                return tabela;
            }
        }

        #region Consultas

        /// <summary>
        /// Primeira linha que atende ao where; um objeto novo (id 0) quando nenhuma atende.
        /// </summary>
        public T MODEL_Get<T>(string pWhere)
        {
            var item = db.SelectOneRow<T>(Tabela, null, pWhere);
            return item == null ? Activator.CreateInstance<T>() : item;
        }

        /// <summary>
        /// Procura o registro do item: pelo id quando preenchido, senão pelo codigo, senão por
        /// todas as propriedades preenchidas. null quando não encontra.
        /// </summary>
        public T MODEL_Get<T>(T pItem)
        {
            if (pItem == null)
                return default(T);
            var preenchidos = db.ValoresDoObjeto(Tabela, pItem).Where(v => !DataBaseAdapter.IsValorPadrao(v.valor)).ToList();
            var criterio = preenchidos.Where(v => v.coluna.Equals("id", StringComparison.OrdinalIgnoreCase)).ToList();
            if (criterio.Count == 0)
                criterio = preenchidos.Where(v => v.coluna.Equals("codigo", StringComparison.OrdinalIgnoreCase)).ToList();
            if (criterio.Count == 0)
                criterio = preenchidos;
            if (criterio.Count == 0)
                return default(T);
            var valores = new List<object>();
            var where = CondicaoIgual(criterio, valores, false);
            return MysqlConnect.Consulta<T>(MysqlConnect.MontaSelect(Tabela, null, null, where) + " LIMIT 1", valores.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Linhas cujas colunas de texto contêm pBuscaGeral (ou colunas numéricas iguais a ele,
        /// quando é um número) e que atendem ao where; sem busca nem where, todas.
        /// </summary>
        public List<T> MODEL_GetList<T>(string pBuscaGeral = null, string pWhere = null, string pOrderBy = null)
        {
            var valores = new List<object>();
            var busca = CondicaoBusca(pBuscaGeral, valores);
            return MysqlConnect.Consulta<T>(MysqlConnect.MontaSelect(Tabela, null, pOrderBy, busca, pWhere), valores.ToArray());
        }

        /// <summary>
        /// Linhas iguais às propriedades preenchidas do filtro (texto: contém); sem nenhuma
        /// preenchida, todas.
        /// </summary>
        public List<T> MODEL_GetList<T>(T pFiltro)
        {
            var valores = new List<object>();
            var preenchidos = pFiltro == null ? new List<(string, object)>()
                : db.ValoresDoObjeto(Tabela, pFiltro).Where(v => !DataBaseAdapter.IsValorPadrao(v.valor)).ToList();
            return MysqlConnect.Consulta<T>(MysqlConnect.MontaSelect(Tabela, null, null, CondicaoIgual(preenchidos, valores, true)), valores.ToArray());
        }

        /// <summary>
        /// Lista de objetos do tipo dado, para a lista de seleção: pFiltroSql e pWhere são trechos
        /// SQL (pWhere pode começar com AND) juntados por AND.
        /// </summary>
        public List<object> MODEL_GetList(Type pTipo, string pFiltroSql, string pWhere = null, string pOrderBy = null)
        {
            return MysqlConnect.Consulta(pTipo, MysqlConnect.MontaSelect(Tabela, null, pOrderBy, pFiltroSql, pWhere));
        }

        /// <summary>
        /// Linhas da tabela do model que atendem ao where.
        /// </summary>
        public List<T> MODEL_GetListWhere<T>(string pWhere)
        {
            return db.Select<T>(Tabela, null, pWhere);
        }

        /// <summary>
        /// Linhas de outra tabela que atendem ao where.
        /// </summary>
        public List<T> MODEL_GetListWhere<T>(string pTabela, string pWhere)
        {
            return db.Select<T>(pTabela, null, pWhere);
        }

        /// <summary>
        /// Linhas de um SELECT completo.
        /// </summary>
        public List<T> MODEL_GetListFromSQL<T>(string pSql)
        {
            return db.SelectFromSql<T>(pSql);
        }

        /// <summary>
        /// Todas as linhas da tabela.
        /// </summary>
        public List<T> MODEL_GetAll<T>()
        {
            return db.Select<T>(Tabela);
        }

        private static string CondicaoIgual(List<(string coluna, object valor)> pCampos, List<object> pValores, bool pTextoContem)
        {
            var partes = new List<string>();
            foreach (var (coluna, valor) in pCampos)
            {
                var contem = pTextoContem && valor is string;
                partes.Add("`" + coluna + "` " + (contem ? "LIKE" : "=") + " @p" + pValores.Count);
                pValores.Add(contem ? "%" + EscapaLike((string)valor) + "%" : valor);
            }
            return string.Join(" AND ", partes);
        }

        private string CondicaoBusca(string pBusca, List<object> pValores)
        {
            if (string.IsNullOrWhiteSpace(pBusca))
                return null;
            var texto = pBusca.Trim();
            var colunas = db.ColunasComTipo(Tabela);
            var partes = colunas.Where(c => tiposTexto.Contains(c.tipo)).Select(c => "`" + c.nome + "` LIKE @p" + pValores.Count).ToList();
            pValores.Add("%" + EscapaLike(texto) + "%");
            if (decimal.TryParse(texto, NumberStyles.Number, CultureInfo.InvariantCulture, out var numero))
            {
                partes.AddRange(colunas.Where(c => tiposNumero.Contains(c.tipo)).Select(c => "`" + c.nome + "` = @p" + pValores.Count));
                pValores.Add(numero);
            }
            return partes.Count == 0 ? "1 = 0" : string.Join(" OR ", partes);
        }

        private static string EscapaLike(string pTexto)
        {
            return pTexto.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
        }

        #endregion

        #region Gravação

        /// <summary>
        /// Grava o objeto na tabela: id 0 insere (e devolve o id gerado no objeto); senão atualiza a
        /// linha da chave, ou insere com esse valor se ela não existe. Devolve o id do objeto.
        /// </summary>
        private long Grava(string pTabela, object pObjeto, string pChave = "id")
        {
            if (pObjeto == null)
                throw new ModelException("Objeto nulo não pode ser gravado na tabela " + pTabela + ".");
            var props = DataBaseAdapter.Propriedades(pObjeto.GetType());
            if (!props.TryGetValue(pChave, out var chave))
                throw new ModelException("O objeto " + pObjeto.GetType().Name + " não tem a chave " + pChave + ".");
            if (!DataBaseAdapter.IsValorPadrao(chave.GetValue(pObjeto)) && db.AtualizaObjeto(pTabela, pObjeto, pChave) > 0)
                return props.TryGetValue("id", out var id) ? Convert.ToInt64(id.GetValue(pObjeto)) : 0;
            return db.InsereObjeto(pTabela, pObjeto);
        }

        private static long Id(object pObjeto)
        {
            if (!DataBaseAdapter.Propriedades(pObjeto.GetType()).TryGetValue("id", out var id))
                throw new ModelException("O objeto " + pObjeto.GetType().Name + " não tem id.");
            return Convert.ToInt64(id.GetValue(pObjeto));
        }

        /// <summary>
        /// Pergunta se deve salvar e, na confirmação, grava o objeto (ou cada objeto de uma lista).
        /// true quando gravou.
        /// </summary>
        public bool MODEL_Salva<T>(T pObjeto)
        {
            if (!Mensagem.ConfirmaSalvar())
                return false;
            if (pObjeto is IEnumerable lista && !(pObjeto is string))
            {
                foreach (var item in lista)
                    Grava(Tabela, item);
            }
            else
            {
                Grava(Tabela, pObjeto);
            }
            return true;
        }

        /// <summary>
        /// Grava o objeto na tabela do model sem perguntar; devolve o id.
        /// </summary>
        public virtual long MODEL_SalvaSemConfirmacao<T>(T pObjeto)
        {
            return Grava(Tabela, pObjeto);
        }

        /// <summary>
        /// Grava o objeto em outra tabela sem perguntar; devolve o id.
        /// </summary>
        public long MODEL_SalvaSemConfirmacao<T>(string pTabela, T pObjeto)
        {
            return Grava(pTabela, pObjeto);
        }

        /// <summary>
        /// Grava sem perguntar usando a coluna pcpchave como chave: atualiza a linha com o mesmo
        /// valor de chave, ou insere quando não há; devolve o id.
        /// </summary>
        public long MODEL_SalvaSemConfirmacao<T>(string pTabela, T pobjeto, string pcpchave)
        {
            return Grava(pTabela, pobjeto, pcpchave);
        }

        /// <summary>
        /// Grava um objeto sem perguntar, depois de conferir os campos obrigatórios ("|nome|email|"):
        /// um campo vazio (texto vazio, número 0) mostra a validação e nada é gravado. Nomes que não
        /// são propriedades do objeto são ignorados.
        /// </summary>
        public bool MODEL_SalvaUnico<T>(T pObjeto, string pCamposObrigatorios)
        {
            var props = DataBaseAdapter.Propriedades(pObjeto.GetType());
            foreach (var campo in (pCamposObrigatorios ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (props.TryGetValue(campo.Trim(), out var prop) && DataBaseAdapter.IsValorPadrao(prop.GetValue(pObjeto)))
                    return Mensagem.ValidacaoObrigatorio(campo.Trim());
            }
            Grava(Tabela, pObjeto);
            return true;
        }

        /// <summary>
        /// Grava o objeto sem perguntar e devolve o id (o gerado, na inclusão).
        /// </summary>
        public long MODEL_SalvaReturnID<T>(T pObjeto)
        {
            return Grava(Tabela, pObjeto);
        }

        /// <summary>
        /// Pergunta e exclui o objeto (pelo id) da tabela do model; true quando excluiu.
        /// </summary>
        public virtual bool MODEL_Deleta<T>(T pObjeto)
        {
            return Mensagem.ConfirmaDelete() && db.Delete(Tabela, pObjeto);
        }

        /// <summary>
        /// Pergunta e exclui o objeto (pelo id) de outra tabela; true quando excluiu.
        /// </summary>
        public bool MODEL_Deleta<T>(string pTabela, T pObjeto)
        {
            return Mensagem.ConfirmaDelete() && db.Delete(pTabela, pObjeto);
        }

        /// <summary>
        /// Exclui o objeto (pelo id) sem perguntar; true quando excluiu.
        /// </summary>
        public bool MODEL_DeletaSemConfirmacao<T>(T pObjeto)
        {
            return db.Delete(Tabela, pObjeto);
        }

        /// <summary>
        /// Pergunta e grava a lista de uma grade (ver MODEL_AtualizaListaSemConfirmacao_Return).
        /// </summary>
        public bool MODEL_AtualizaLista<T>(string pTabela, List<T> pLista, string pWhere = null)
        {
            return Mensagem.ConfirmaSalvar() && MODEL_AtualizaListaSemConfirmacao(pTabela, pLista, pWhere);
        }

        /// <summary>
        /// Grava a lista sem perguntar (ver MODEL_AtualizaListaSemConfirmacao_Return).
        /// </summary>
        public bool MODEL_AtualizaListaSemConfirmacao<T>(string pTabela, List<T> pLista, string pWhere = null)
        {
            return MODEL_AtualizaListaSemConfirmacao_Return(pTabela, pLista, pWhere) != null;
        }

        /// <summary>
        /// Faz a tabela refletir a lista de uma grade: insere os itens novos (id 0), atualiza os
        /// alterados e exclui as linhas que atendem a pWhere e não estão mais na lista (sem where,
        /// não exclui nada: a lista pode ser só o resultado de uma busca). Devolve a lista com os ids
        /// gravados (null para lista nula, sem alterar nada).
        /// </summary>
        public List<T> MODEL_AtualizaListaSemConfirmacao_Return<T>(string pTabela, List<T> pLista, string pWhere = null)
        {
            if (pLista == null)
                return null;
            var existentes = MysqlConnect.Consulta<T>(MysqlConnect.MontaSelect(pTabela, null, null, pWhere)).ToDictionary(x => Id(x));
            foreach (var item in pLista.Where(x => x != null))
            {
                if (existentes.TryGetValue(Id(item), out var antigo))
                {
                    if (!db.ValoresDoObjeto(pTabela, item).SequenceEqual(db.ValoresDoObjeto(pTabela, antigo)))
                        db.AtualizaObjeto(pTabela, item);
                }
                else
                {
                    Grava(pTabela, item);
                }
            }
            var apagar = existentes.Keys.Except(pLista.Where(x => x != null).Select(x => Id(x))).Cast<object>().ToArray();
            if (pWhere != null && apagar.Length > 0)
                MysqlConnect.ExecutaComando("DELETE FROM " + pTabela.Trim() + " WHERE id IN (" + string.Join(", ", apagar.Select((x, i) => "@p" + i)) + ")", apagar);
            return pLista;
        }

        #endregion

        #region Início do sistema

        /// <summary>
        /// Garante o servidor no ar (iniciando o local, se preciso) e a conexão; sem conexão lança
        /// DatabaseException grave.
        /// </summary>
        public static void StartDataBase()
        {
            var model = new MODEL();
            model.AbreServidor();
            model.TentaConectar();
        }

        /// <summary>
        /// true quando o servidor responde. Se não responde e este não é um computador cliente,
        /// inicia o servidor local (mysqld/mariadbd ao lado do programa ou no PATH) e espera por ele.
        /// </summary>
        public bool AbreServidor()
        {
            if (ServidorResponde())
                return true;
            var config = new Mysql();
            var locais = new[] { "localhost", "127.0.0.1", "::1", ".", Environment.MachineName };
            if (config.isCliente || !locais.Contains(MysqlConnect.EnderecoServidor().servidor, StringComparer.OrdinalIgnoreCase))
                return false;
            var executavel = LocalizaServidor();
            if (executavel == null)
                return false;
            var inicio = new ProcessStartInfo(executavel) { UseShellExecute = false, CreateNoWindow = true };
            if (!OperatingSystem.IsWindows() && Environment.UserName == "root")
                inicio.ArgumentList.Add("--user=root");
            Process.Start(inicio);
            for (var espera = Stopwatch.StartNew(); espera.Elapsed < TimeSpan.FromSeconds(30); Thread.Sleep(500))
            {
                if (ServidorResponde())
                    return true;
            }
            return false;
        }

        private static bool ServidorResponde()
        {
            var (servidor, porta) = MysqlConnect.EnderecoServidor();
            using (var cliente = new TcpClient())
            {
                try
                {
                    return cliente.ConnectAsync(servidor, (int)porta).Wait(2000) && cliente.Connected;
                }
                catch (Exception ex) when (ex is AggregateException || ex is SocketException)
                {
                    return false;
                }
            }
        }

        private static string LocalizaServidor()
        {
            var nomes = OperatingSystem.IsWindows() ? new[] { "mysqld.exe", "mariadbd.exe" } : new[] { "mariadbd", "mysqld" };
            var pastas = new[] { "", "bin", Path.Combine("mysql", "bin"), Path.Combine("mariadb", "bin") }
                .Select(p => Path.Combine(AppContext.BaseDirectory, p))
                .Concat((Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator).Where(p => p.Length > 0));
            return pastas.SelectMany(p => nomes.Select(n => Path.Combine(p, n))).FirstOrDefault(File.Exists);
        }

        /// <summary>
        /// Conecta ao servidor configurado; lança DatabaseException grave quando não consegue.
        /// </summary>
        public void TentaConectar()
        {
            MysqlConnect.AbreConexao(false).Dispose();
        }

        /// <summary>
        /// Indica se é possível conectar ao banco com as configurações gravadas.
        /// </summary>
        public bool isConectavel()
        {
            try
            {
                MysqlConnect.AbreConexao(true).Dispose();
                return true;
            }
            catch (DatabaseException)
            {
                return false;
            }
        }

        /// <summary>
        /// Cria o banco se falta e aplica o arquivo estrutura.sql ao lado do programa (comandos
        /// separados por ";" no fim da linha). Antes de cada CREATE TABLE IF NOT EXISTS de uma tabela
        /// que já existe, acrescenta as colunas que faltam nela.
        /// </summary>
        public void AtualizandoEstrutura()
        {
            var banco = new Mysql().database ?? "";
            MysqlConnect.ExecutaComando("CREATE DATABASE IF NOT EXISTS `" + banco.Replace("`", "``") + "` DEFAULT CHARACTER SET utf8mb4", null, false);
            var arquivo = Path.Combine(AppContext.BaseDirectory, "estrutura.sql");
            if (!File.Exists(arquivo))
                throw new ModelException("Arquivo de estrutura não encontrado: " + arquivo);
            try
            {
                foreach (var comando in ComandosDoArquivo(arquivo))
                {
                    AcrescentaColunas(comando);
                    MysqlConnect.ExecutaComando(comando);
                }
            }
            finally
            {
                MysqlConnect.LimpaCacheColunas();
            }
        }

        private static IEnumerable<string> ComandosDoArquivo(string pArquivo)
        {
            var atual = new StringBuilder();
            foreach (var linha in File.ReadLines(pArquivo).Append(";"))
            {
                var limpa = linha.Trim();
                if (limpa.StartsWith("--") || limpa.StartsWith("#"))
                    continue;
                atual.AppendLine(linha);
                if (!limpa.EndsWith(";"))
                    continue;
                var comando = atual.ToString().Trim().TrimEnd(';').Trim();
                atual.Clear();
                if (comando.Length > 0)
                    yield return comando;
            }
        }

        private static void AcrescentaColunas(string pComando)
        {
            var criacao = Regex.Match(pComando, @"^CREATE\s+TABLE\s+IF\s+NOT\s+EXISTS\s+`?(\w+)`?\s*\((.*)\)[^)]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!criacao.Success)
                return;
            var tabela = criacao.Groups[1].Value;
            var existentes = MysqlConnect.Consulta<string>("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @p0", new object[] { tabela });
            if (existentes.Count == 0)
                return;
            var naoColunas = new[] { "PRIMARY", "KEY", "INDEX", "UNIQUE", "CONSTRAINT", "FOREIGN", "FULLTEXT", "SPATIAL", "CHECK" };
            foreach (var definicao in DivideDefinicoes(criacao.Groups[2].Value))
            {
                var nome = Regex.Match(definicao, @"^`([^`]+)`|^(\S+)");
                var coluna = nome.Groups[1].Success ? nome.Groups[1].Value : nome.Groups[2].Value;
                if (naoColunas.Contains(coluna.ToUpperInvariant()) || existentes.Contains(coluna, StringComparer.OrdinalIgnoreCase)
                    || Regex.IsMatch(definicao, @"\bAUTO_INCREMENT\b|\bPRIMARY\s+KEY\b", RegexOptions.IgnoreCase))
                    continue;
                MysqlConnect.ExecutaComando("ALTER TABLE `" + tabela + "` ADD COLUMN " + definicao);
            }
        }

        /// <summary>
        /// Separa as definições do CREATE TABLE nas vírgulas fora de parênteses e de aspas.
        /// </summary>
        private static IEnumerable<string> DivideDefinicoes(string pCorpo)
        {
            int nivel = 0, inicio = 0;
            char aspas = '\0';
            for (int i = 0; i <= pCorpo.Length; i++)
            {
                var c = i < pCorpo.Length ? pCorpo[i] : ',';
                if (aspas != '\0')
                    aspas = c == aspas ? '\0' : aspas;
                else if (c == '\'' || c == '"')
                    aspas = c;
                else if (c == '(')
                    nivel++;
                else if (c == ')')
                    nivel--;
                else if (c == ',' && nivel == 0)
                {
                    var definicao = pCorpo.Substring(inicio, i - inicio).Trim();
                    if (definicao.Length > 0)
                        yield return definicao;
                    inicio = i + 1;
                }
            }
        }

        #endregion
    }
}
