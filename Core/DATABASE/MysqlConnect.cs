using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Core.EXCEPTIONS;
using MySqlConnector;

namespace Core.DATABASE
{
    /// <summary>
    /// Acesso ao MySQL (MySqlConnector) com a conexão da seção Mysql das configurações. As linhas
    /// viram objetos pelo nome das propriedades; os valores novos vão como parâmetros, e os trechos
    /// SQL (filtros, ordenação) recebidos do sistema são usados como vieram. Erros do banco saem
    /// como DatabaseException (isErroGrave quando não foi possível conectar).
    /// </summary>
    public class MysqlConnect
    {
        private static readonly ConcurrentDictionary<string, List<(string nome, string tipo)>> cacheColunas =
            new ConcurrentDictionary<string, List<(string, string)>>(StringComparer.OrdinalIgnoreCase);

        #region Conexão

        /// <summary>
        /// Servidor e porta da seção Mysql; "servidor:porta" informa outra porta que a 3306.
        /// </summary>
        internal static (string servidor, uint porta) EnderecoServidor()
        {
            var servidor = (new Core.AppConfig.Mysql().server ?? "").Trim();
            var doisPontos = servidor.LastIndexOf(':');
            if (doisPontos > 0 && uint.TryParse(servidor.Substring(doisPontos + 1), out var porta))
                return (servidor.Substring(0, doisPontos), porta);
            return (servidor.Length == 0 ? "localhost" : servidor, 3306);
        }

        /// <summary>
        /// String de conexão da seção Mysql, no banco configurado ou só no servidor.
        /// </summary>
        internal static string StringConexao(bool pComBanco = true, int pTimeoutSegundos = 10)
        {
            var config = new Core.AppConfig.Mysql();
            var endereco = EnderecoServidor();
            var builder = new MySqlConnectionStringBuilder
            {
                UserID = config.uid ?? "",
                Password = config.password ?? "",
                ConvertZeroDateTime = true,
                AllowUserVariables = true,
                AllowPublicKeyRetrieval = true,
                ConnectionTimeout = (uint)pTimeoutSegundos
            };
            builder.Server = endereco.servidor;
            builder.Port = endereco.porta;
            if (pComBanco)
                builder.Database = config.database ?? "";
            return builder.ConnectionString;
        }

        /// <summary>
        /// Abre uma conexão (no banco configurado ou só no servidor); a falha é um erro grave.
        /// </summary>
        internal static MySqlConnection AbreConexao(bool pComBanco = true)
        {
            var conexao = new MySqlConnection(StringConexao(pComBanco));
            try
            {
                conexao.Open();
                return conexao;
            }
            catch (MySqlException ex)
            {
                conexao.Dispose();
                throw new DatabaseException("Não foi possível conectar ao banco de dados: " + ex.Message, ex, true);
            }
        }

        private static T Executa<T>(string pSql, object[] pValores, Func<MySqlCommand, T> pAcao, bool pComBanco = true)
        {
            using (var conexao = AbreConexao(pComBanco))
            using (var comando = new MySqlCommand(pSql, conexao))
            {
                for (int i = 0; pValores != null && i < pValores.Length; i++)
                    comando.Parameters.AddWithValue("@p" + i, pValores[i] ?? DBNull.Value);
                try
                {
                    return pAcao(comando);
                }
                catch (MySqlException ex)
                {
                    throw new DatabaseException("Erro no banco de dados: " + ex.Message + " [" + pSql + "]", ex);
                }
            }
        }

        internal static int ExecutaComando(string pSql, object[] pValores = null, bool pComBanco = true)
        {
            return Executa(pSql, pValores, c => c.ExecuteNonQuery(), pComBanco);
        }

        internal static object ExecutaEscalar(string pSql, object[] pValores = null)
        {
            return Executa(pSql, pValores, c => c.ExecuteScalar());
        }

        /// <summary>
        /// Executa a consulta e devolve as linhas como T: um objeto preenchido pelo nome das
        /// colunas, ou, para T simples (número, texto, data), o valor da primeira coluna.
        /// </summary>
        internal static List<T> Consulta<T>(string pSql, object[] pValores = null)
        {
            return Consulta(typeof(T), pSql, pValores).Cast<T>().ToList();
        }

        internal static List<object> Consulta(Type pTipo, string pSql, object[] pValores = null)
        {
            return Executa(pSql, pValores, comando =>
            {
                var lista = new List<object>();
                using (var leitor = comando.ExecuteReader())
                {
                    var simples = DataBaseAdapter.IsTipoSimples(pTipo);
                    var props = DataBaseAdapter.Propriedades(pTipo);
                    var colunas = Enumerable.Range(0, leitor.FieldCount)
                                            .Select(i => props.TryGetValue(leitor.GetName(i), out var p) ? p : null).ToArray();
                    while (leitor.Read())
                    {
                        if (simples)
                        {
                            lista.Add(DataBaseAdapter.ConverteValor(leitor.GetValue(0), pTipo));
                            continue;
                        }
                        var objeto = Activator.CreateInstance(pTipo);
                        for (int i = 0; i < colunas.Length; i++)
                        {
                            if (colunas[i] != null)
                                colunas[i].SetValue(objeto, DataBaseAdapter.ConverteValor(leitor.GetValue(i), colunas[i].PropertyType));
                        }
                        lista.Add(objeto);
                    }
                }
                return lista;
            });
        }

        /// <summary>
        /// Colunas da tabela no banco configurado (lidas uma vez e guardadas).
        /// </summary>
        internal List<string> Colunas(string pTabela)
        {
            return ColunasComTipo(pTabela).Select(c => c.nome).ToList();
        }

        internal List<(string nome, string tipo)> ColunasComTipo(string pTabela)
        {
            var chave = new Core.AppConfig.Mysql().database + "." + pTabela.Trim();
            if (cacheColunas.TryGetValue(chave, out var colunas))
                return colunas;
            colunas = Executa(@"SELECT COLUMN_NAME, DATA_TYPE FROM information_schema.COLUMNS
                                 WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @p0 ORDER BY ORDINAL_POSITION",
                new object[] { pTabela.Trim() }, comando =>
                {
                    var lista = new List<(string, string)>();
                    using (var leitor = comando.ExecuteReader())
                        while (leitor.Read())
                            lista.Add((leitor.GetString(0), leitor.GetString(1).ToLowerInvariant()));
                    return lista;
                });
            if (colunas.Count == 0)
                throw new DatabaseException("A tabela " + pTabela.Trim() + " não existe no banco de dados.");
            cacheColunas[chave] = colunas;
            return colunas;
        }

        /// <summary>
        /// Esquece as colunas guardadas (depois de alterar a estrutura).
        /// </summary>
        internal static void LimpaCacheColunas()
        {
            cacheColunas.Clear();
        }

        #endregion

        #region Objetos

        /// <summary>
        /// Propriedades do objeto que são colunas da tabela, com os valores prontos para gravar.
        /// </summary>
        internal List<(string coluna, object valor)> ValoresDoObjeto(string pTabela, object pObjeto)
        {
            var colunas = Colunas(pTabela);
            var props = DataBaseAdapter.Propriedades(pObjeto.GetType());
            return colunas.Where(c => props.ContainsKey(c))
                          .Select(c => (c, DataBaseAdapter.ValorParametro(props[c].GetValue(pObjeto), props[c].PropertyType)))
                          .ToList();
        }

        /// <summary>
        /// Insere o objeto (sem o id quando ele é 0), grava o id gerado no objeto e o devolve.
        /// </summary>
        internal long InsereObjeto(string pTabela, object pObjeto)
        {
            var valores = ValoresDoObjeto(pTabela, pObjeto)
                          .Where(v => !(v.coluna.Equals("id", StringComparison.OrdinalIgnoreCase) && DataBaseAdapter.IsValorPadrao(v.valor)))
                          .ToList();
            var sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", pTabela.Trim(),
                string.Join(", ", valores.Select(v => "`" + v.coluna + "`")),
                string.Join(", ", valores.Select((v, i) => "@p" + i)));
            var id = Executa(sql, valores.Select(v => v.valor).ToArray(), c => { c.ExecuteNonQuery(); return c.LastInsertedId; });
            if (DataBaseAdapter.Propriedades(pObjeto.GetType()).TryGetValue("id", out var propId))
            {
                if (DataBaseAdapter.IsValorPadrao(propId.GetValue(pObjeto)))
                    propId.SetValue(pObjeto, DataBaseAdapter.ConverteValor(id, propId.PropertyType));
                return Convert.ToInt64(propId.GetValue(pObjeto));
            }
            return id;
        }

        /// <summary>
        /// Atualiza a linha cuja coluna pChave tem o valor da propriedade de mesmo nome; devolve
        /// quantas linhas foram encontradas.
        /// </summary>
        internal int AtualizaObjeto(string pTabela, object pObjeto, string pChave = "id")
        {
            var valores = ValoresDoObjeto(pTabela, pObjeto);
            var chave = valores.FirstOrDefault(v => v.coluna.Equals(pChave, StringComparison.OrdinalIgnoreCase));
            if (chave.coluna == null)
                throw new DatabaseException("A chave " + pChave + " não é coluna da tabela " + pTabela.Trim() + ".");
            var campos = valores.Where(v => v.coluna != chave.coluna && !v.coluna.Equals("id", StringComparison.OrdinalIgnoreCase)).ToList();
            if (campos.Count == 0)
                return Convert.ToInt32(ExecutaEscalar("SELECT COUNT(*) FROM " + pTabela.Trim() + " WHERE `" + chave.coluna + "` = @p0", new[] { chave.valor }));
            var sql = string.Format("UPDATE {0} SET {1} WHERE `{2}` = @p{3}", pTabela.Trim(),
                string.Join(", ", campos.Select((v, i) => "`" + v.coluna + "` = @p" + i)), chave.coluna, campos.Count);
            return ExecutaComando(sql, campos.Select(v => v.valor).Concat(new[] { chave.valor }).ToArray());
        }

        #endregion

        #region Consultas

        /// <summary>
        /// SELECT dos campos (vazio = todos) da tabela com as condições juntadas por AND e a ordem.
        /// </summary>
        internal static string MontaSelect(string pTabela, string pCampos, string pOrderBy, params string[] pCondicoes)
        {
            var campos = DataBaseAdapter.LimpaTrecho(pCampos) ?? "*";
            var ordem = DataBaseAdapter.LimpaTrecho(pOrderBy, @"ORDER\s+BY");
            return "SELECT " + campos + " FROM " + pTabela.Trim() + DataBaseAdapter.MontaWhere(pCondicoes) + (ordem == null ? "" : " ORDER BY " + ordem);
        }

        /// <summary>
        /// Linhas da tabela que atendem ao filtro, na ordem pedida (campos vazio = todos).
        /// </summary>
        public List<T> Select<T>(string pTabela, string pCampos = null, string filtro = null, string orderBy = null)
        {
            return Consulta<T>(MontaSelect(pTabela, pCampos, orderBy, filtro));
        }

        /// <summary>
        /// Primeira linha que atende ao filtro, ou o padrão de T (null para objetos) quando não há.
        /// Com T simples (ex.: double) devolve o valor da primeira coluna pedida.
        /// </summary>
        public T SelectOneRow<T>(string pTabela, string pCampos = null, string filtro = null)
        {
            return Consulta<T>(MontaSelect(pTabela, pCampos, null, filtro) + " LIMIT 1").FirstOrDefault();
        }

        /// <summary>
        /// SELECT pCampos FROM as tabelas unidas pelas condições pJoins, mais o filtro.
        /// </summary>
        public List<T> SelectJoin<T>(string pCampos, string[] pTabelas, string[] pJoins, string filtro = null)
        {
            var condicoes = (pJoins ?? new string[0]).Concat(new[] { filtro }).ToArray();
            return Consulta<T>("SELECT " + (DataBaseAdapter.LimpaTrecho(pCampos) ?? "*") + " FROM " + string.Join(", ", pTabelas)
                               + DataBaseAdapter.MontaWhere(condicoes));
        }

        /// <summary>
        /// Linhas de um SELECT completo como objetos T.
        /// </summary>
        public List<T> SelectFromSql<T>(string pSql)
        {
            return Consulta<T>(pSql);
        }

        /// <summary>
        /// Resultado de um SELECT completo como DataTable (relatórios).
        /// </summary>
        public DataTable SelectDataTable(string pSql)
        {
            return Executa(pSql, null, comando =>
            {
                var tabela = new DataTable();
                using (var leitor = comando.ExecuteReader())
                    tabela.Load(leitor);
                return tabela;
            });
        }

        /// <summary>
        /// Número de linhas que atendem ao where (vazio = todas).
        /// </summary>
        public int Count(string pTabela, string pWhere)
        {
            return Convert.ToInt32(ExecutaEscalar("SELECT COUNT(*) FROM " + pTabela.Trim() + DataBaseAdapter.MontaWhere(pWhere)));
        }

        /// <summary>
        /// Soma do campo (ou expressão) nas linhas do where; 0 quando não há linhas.
        /// </summary>
        public double Sum(string pTabela, string pCampo, string pWhere)
        {
            return Convert.ToDouble(ExecutaEscalar("SELECT COALESCE(SUM(" + pCampo.Trim() + "), 0) FROM " + pTabela.Trim() + DataBaseAdapter.MontaWhere(pWhere)));
        }

        /// <summary>
        /// Maior valor do campo; 0 na tabela vazia.
        /// </summary>
        public long Max(string pTabela, string pCampo)
        {
            return Convert.ToInt64(ExecutaEscalar("SELECT COALESCE(MAX(" + pCampo.Trim() + " + 0), 0) FROM " + pTabela.Trim()));
        }

        /// <summary>
        /// Próximo valor livre do campo (maior + 1) entre as linhas do where; 1 se não há linhas.
        /// Campos de texto com números ("0011") são comparados como números.
        /// </summary>
        public long GetProximo(string pCampo, string pTabela, string pWhere = null)
        {
            return Convert.ToInt64(ExecutaEscalar("SELECT COALESCE(MAX(" + pCampo.Trim() + " + 0), 0) + 1 FROM " + pTabela.Trim() + DataBaseAdapter.MontaWhere(pWhere)));
        }

        /// <summary>
        /// Indica se alguma linha da tabela tem pCampo = pId (registro ainda referenciado).
        /// </summary>
        public bool ForeignKey(long pId, string pTabela, string pCampo)
        {
            return ExecutaEscalar("SELECT 1 FROM " + pTabela.Trim() + " WHERE " + pCampo.Trim() + " = @p0 LIMIT 1", new object[] { pId }) != null;
        }

        #endregion

        #region Gravação

        /// <summary>
        /// INSERT com a lista de campos e o trecho de valores dados; devolve o id gerado.
        /// </summary>
        public long Insert(string pTabela, string pCampos, string pValores)
        {
            var sql = "INSERT INTO " + pTabela.Trim() + " (" + pCampos + ") VALUES (" + pValores + ")";
            return Executa(sql, null, c => { c.ExecuteNonQuery(); return c.LastInsertedId; });
        }

        /// <summary>
        /// UPDATE com o trecho SET e o where dados; devolve as linhas encontradas.
        /// </summary>
        public int Update(string pTabela, string pSet, string pWhere)
        {
            return ExecutaComando("UPDATE " + pTabela.Trim() + " SET " + pSet + DataBaseAdapter.MontaWhere(pWhere));
        }

        /// <summary>
        /// Apaga as linhas do where; true se alguma foi apagada. Um where vazio não apaga nada.
        /// </summary>
        public bool Delete(string pTabela, string pWhere)
        {
            var where = DataBaseAdapter.MontaWhere(pWhere);
            if (where.Length == 0)
                throw new DatabaseException("Exclusão sem condição recusada na tabela " + pTabela.Trim() + ".");
            return ExecutaComando("DELETE FROM " + pTabela.Trim() + where) > 0;
        }

        /// <summary>
        /// Apaga a linha do objeto pelo seu id; true se foi apagada.
        /// </summary>
        public bool Delete(string pTabela, object pObjeto)
        {
            if (pObjeto == null || !DataBaseAdapter.Propriedades(pObjeto.GetType()).TryGetValue("id", out var propId))
                throw new DatabaseException("Objeto sem id para excluir da tabela " + pTabela.Trim() + ".");
            return ExecutaComando("DELETE FROM " + pTabela.Trim() + " WHERE id = @p0", new[] { propId.GetValue(pObjeto) }) > 0;
        }

        /// <summary>
        /// Apaga as linhas filhas (pCampoFilho = pId) e depois a linha pai (pCampo = pId); true se
        /// alguma linha foi apagada.
        /// </summary>
        public bool ForeignKeyDeleteCascade(long pId, string pTabela, string pCampo, string pTabelaFilha, string pCampoFilho)
        {
            var filhas = ExecutaComando("DELETE FROM " + pTabelaFilha.Trim() + " WHERE " + pCampoFilho.Trim() + " = @p0", new object[] { pId });
            var pai = ExecutaComando("DELETE FROM " + pTabela.Trim() + " WHERE " + pCampo.Trim() + " = @p0", new object[] { pId });
            return filhas + pai > 0;
        }

        #endregion
    }
}
