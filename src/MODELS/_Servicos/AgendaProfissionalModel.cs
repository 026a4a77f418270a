/*
 * Scheduling data for professionals' appointments stored in thorarios. The constructor loads the
 * agenda parameters with prefix AGE once and derives the day start, day end and slot interval from
 * them. GetHorariosTimeSpan turns those into time slots, and GetHorariosParaServico crosses the
 * slots with all professionals to build the booking grid. Other methods query appointments
 * together with their clients and services, and SalvaHorario inserts a booking or, after
 * confirmation, reassigns an existing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.MVC;
using Main.OBJETOS;
using Main.MODELS._Auxiliares;

using Core.DATABASE;
using Main.MODELS._Cadastros;
using Core.HELPERS;

namespace Main.MODELS._Servicos
{

    public class AgendaProfissionalModel: MODEL
    {
        public Servico objeto;

        #region ATRIBUTOS 
            private string TABELA = "thorarios";

            private ParametrosModel parametroModel = new ParametrosModel();
            private ServicoModel servicos = new ServicoModel();
            private ProfissionalModel profissionais = new ProfissionalModel();
            private ClienteModel clientes = new ClienteModel();

            /// <summary>
            /// Parameter list cached by the constructor; GetIntervaloHorarios reads the interval
            /// from this list, not from the database.
            /// </summary>
            private List<Parametro> parametrosAgenda = new List<Parametro>();            

            #region Parametros da Agenda
                Parametro parInicioDia;
                TimeSpan inicio;
                Parametro parFimDia;
                /// <summary>
                /// Left at TimeSpan.Zero if the constructor fails before assigning them; a zero
                /// interval makes GetHorariosTimeSpan return no slots.
                /// </summary>
                TimeSpan Fim, intervalo;
            #endregion

        #endregion

        #region METODOS
        public AgendaProfissionalModel()
        {
            MODEL_SetTabela(TABELA);

            // A missing parameter (FirstOrDefault gives null, so reading resposta throws) or an
            // unparsable time lands in the catch, which only shows a warning; the object is still
            // created with whatever values were assigned up to that point.
            try
            {
                parametrosAgenda = parametroModel.GetListParametrosByPrefixo("AGE");

                parInicioDia = parametrosAgenda.Where(x => x.codigo == "0014").Select(x => x).FirstOrDefault();
                inicio = TimeSpan.Parse(parInicioDia.resposta);

                parFimDia = parametrosAgenda.Where(x => x.codigo == "0002").Select(x => x).FirstOrDefault();
                Fim = TimeSpan.Parse(parFimDia.resposta);

                // Must come after parametrosAgenda is filled, since the interval is read from that
                // list.
                intervalo = GetIntervaloHorarios();
            }
            catch(Exception)
            {
                Mensagem.Show("A agenda não está parametrizada corretamente. Verifique antes de continuar.");
            }
        }    
        #endregion

        #region HORARIOS
        /// <summary>
        /// Retorna uma lista de horrios disponíveis para aquela data.
        /// </summary>
        /// <param name="pData">Data a ser pesquisados os horários</param>
        public List<DataGridMatriz> GetHorariosParaServico(DateTime pData, long pServicoId = 0)
        {
            // Builds one DataGridMatriz per time slot, with one column per professional returned
            // by GetAll(false). Occupied cells get the client's "codigo-nome" label and the stored
            // Horario; free cells get no label and a new Horario carrying the date, slot and
            // professional, ready to be saved. Slots every 30 minutes from 08:00 to 10:00 with 3
            // professionals give 4 rows of 3 cells.
            var _profissionaisModel = new ProfissionalModel();
            var _listBinding = new List<DataGridMatriz>();
            // All appointments of the day are fetched once and then matched in memory for each
            // cell.
            var listOcupados = GetHorariosNaData(pData);

            var listProfissionais = _profissionaisModel.GetAll(false) as List<Profissional>;
            var listHorarios = GetHorariosTimeSpan();
            var totalHorarios = listHorarios.Count;
            var totalProfissionais = listProfissionais.Count;

            for (int r = 0; r < totalHorarios; r++)
            {
                var _databinding = new DataGridMatriz();
                _databinding.colunas = new string[totalProfissionais];
                _databinding.linha_coluna_valor = new string[totalProfissionais];
                _databinding.objeto_valor = new Horario[totalProfissionais];
                _databinding.index = 0;
                _databinding.linhas = listHorarios[r].ToString();

                for (int c = 0; c < totalProfissionais; c++)
                {
                    // Column headers are rewritten identically for every row, so each row carries
                    // its own copy.
                    _databinding.colunas[c] = listProfissionais[c].codigo + "-" + listProfissionais[c].nome;
                    var horario = listOcupados.Where (x => x.hora_inicio == listHorarios[r] 
                                                        && x.profissional_id == listProfissionais[c].id).FirstOrDefault();

                    if (horario != null)
                    {
                        Cliente _cliente = clientes.GetClienteById(horario.cliente_id);
                        _databinding.linha_coluna_valor[c] = _cliente.codigo + "-" + _cliente.nome;
                        _databinding.objeto_valor[c] = horario;
                    }
                    else
                    {
                        _databinding.objeto_valor[c] = new Horario
                                                            {
                                                                data = pData
                                                                , hora_inicio = listHorarios[r]
                                                                , profissional_id = listProfissionais[c].id
                                                            };
                    }
                }
                _databinding.index = r;
                _listBinding.Add(_databinding);
            }
            return _listBinding;
        }
        private List<Horario> GetHorariosNaData(DateTime pData)
        {
            // Compares on the calendar date only, written as a quoted yyyy-MM-dd literal.
            string where = " data = '" + pData.ToString("yyyy-MM-dd") + "'";
            return MODEL_GetList<Horario>(null, where);
        }
        public List<Horario> GetHorariosProfissional(long pProfissionalId)
        {
            var lista = new List<Horario>();
            // A professional id of 0 returns an empty list without querying.
            if (pProfissionalId != 0)
            {
                lista = MODEL_GetListWhere<Horario>(string.Format("profissional_id = {0}", pProfissionalId));
            }
            return lista;
        }
        public List<TimeSpan> GetHorariosTimeSpan()
        {
            List<TimeSpan> _listHorarios = new List<TimeSpan>();

            parametroModel.GetListParametrosByPrefixo("AGE");

            // Slots start at inicio and stop before Fim: with 08:00, 10:00 and a 30-minute
            // interval the list is 08:00, 08:30, 09:00, 09:30. The interval check keeps the loop
            // from running forever on a zero or negative interval.
            for (var i = inicio; i < Fim && intervalo > TimeSpan.Zero; i += intervalo)
            {
                _listHorarios.Add(i);
            }
            return _listHorarios;
        }
        public TimeSpan GetIntervaloHorarios()
        {
            var parIntervalo = parametrosAgenda.Where(x => x.codigo == "0003").Select(x => x).FirstOrDefault();
            // Throws if no cached parameter has code 0003 or its answer is not a time; when called
            // from the constructor, that exception is caught there.
            return TimeSpan.Parse(parIntervalo.resposta);
        }
        public Cliente GetClienteNesteHorario(DateTime pData, TimeSpan pHoraIni, long pProfissionalId)
        {
            // Finds the client booked with a professional at a date and start time by joining
            // thorarios to tclientes, returning null when nothing matches; the start time is
            // written with TimeSpan.ToString, such as 08:30:00.
            List<Cliente> _clientes = new List<Cliente>();
            string campos = DataBaseAdapter.GetCamposSelectDaClass<Cliente>("tclientes");
            StringBuilder sql = new StringBuilder();

            sql.Append(string.Format(@"SELECT {0}
                                           FROM thorarios, tclientes
                                          WHERE thorarios.cliente_id = tclientes.id
                                            AND thorarios.data         = {1}
                                            AND thorarios.profissional_id = {2}", campos,
                                                                                DataBaseAdapter.FormatDateToSql(pData),
                                                                                pProfissionalId));
            sql.Append(string.Format(" AND thorarios.hora_inicio = '{0}'", pHoraIni.ToString()));
            _clientes = MODEL_GetListFromSQL<Cliente>(sql.ToString());

            return _clientes.FirstOrDefault();
        }
        public List<HorarioClienteAgenda> GetHorarioClienteAgenda(DateTime pData)
        {

            // The implicit joins keep only appointments whose client and service both exist, so a
            // booking without a matching service row is left out.
            string sql = @"SELECT  cli.codigo codigo_cliente,
                                   cli.nome nome_cliente,
                                   serv.codigo codigo_servico,
                                   serv.descricao descricao_servico,
                                   horario.id,
                                   horario.profissional_id,
                                   horario.cliente_id,
                                   horario.servicos_id,
                                   horario.hora_inicio,
                                   horario.firme,
                                   horario.observacao,
                                   horario.data
                                   FROM thorarios horario,
                                        tclientes cli,
                                        tservicos serv
                                  WHERE cli.id = horario.cliente_id
                                    AND serv.id = horario.servicos_id
                                    AND horario.data = '" + pData.ToString("yyyy-MM-dd") + "'";

            return MODEL_GetListFromSQL<HorarioClienteAgenda>(sql);
        }
        /// <summary>
        /// Looks up through MODEL_Get using a Horario filled with these values; SalvaHorario passes
        /// a client id of 0 here.
        /// </summary>
        internal Horario GetHorario(long pServicoId, long pProfissionalId, long pClientId, DateTime pData, TimeSpan pHoraIni)
        {
            var horario = new Horario
            {
                servicos_id = pServicoId,
                profissional_id = pProfissionalId,
                cliente_id = pClientId,
                data = pData,
                hora_inicio = pHoraIni
            };
            return MODEL_Get<Horario>(horario);
        }
        /// <summary>
        /// Matches by professional and client codes rather than ids, the date, and a start time in
        /// [pHoraIni, pHoraFim). The service code filter is added only when it is non-zero, and the
        /// earliest match is returned, or null if there is none.
        /// </summary>
        internal Horario GetHorario(long pServicoCodigo, long pProfissionalCodigo, long pClienteCodigo, DateTime pData, TimeSpan pHoraIni, TimeSpan pHoraFim)
        {
            string campos = DataBaseAdapter.GetCamposSelectDaClass<Horario>("thorarios");
            string sqlBusca = string.Format(@"SELECT {0}
                             FROM thorarios
                                , tprofissionais prof
                                , tclientes  cli
                                , tservicos serv
                            WHERE serv.id = thorarios.servicos_id
                              AND prof.id = thorarios.profissional_id
                              AND cli.id  = thorarios.cliente_id
                              AND prof.codigo            =  {2}
                              AND cli.codigo             =  {3}
                              AND thorarios.data         =  {4}
                              AND thorarios.hora_inicio >=  {5}
                              AND thorarios.hora_inicio <   {6}",
                                               new object[] {
                                    campos
                                    ,pServicoCodigo
                                    ,pProfissionalCodigo
                                    ,pClienteCodigo
                                    , DataBaseAdapter.FormatDateToSql(pData)
                                    , DataBaseAdapter.FormatTimeToSql(pHoraIni)
                                    , DataBaseAdapter.FormatTimeToSql(pHoraFim)
                                });

            if (pServicoCodigo != 0)
            {
                sqlBusca += string.Format(" AND serv.codigo=  {0}", pServicoCodigo);
            }

            return MODEL_GetListFromSQL<Horario>(sqlBusca + " ORDER BY thorarios.hora_inicio").FirstOrDefault();
        }
        #endregion
        
        #region Horarios Banco de Dados        
        internal Horario GetHorario(Horario pHorario)
        {
            return MODEL_Get<Horario>(pHorario);
        }
        internal Cliente GetClienteDoHorario(Horario pHorario)
        {
            // Null or unsaved appointments (id 0) return null without querying.
            if (pHorario == null || pHorario.id == 0)
                return null;

            string sqlFind = String.Format(@"SELECT {0}
                                           FROM tclientes
                                               ,thorarios
                                          WHERE thorarios.cliente_id = tclientes.id 
                                            AND thorarios.id = {1} ;", DataBaseAdapter.GetCamposSelectDaClass<Cliente>("tclientes")
                                                                                , pHorario.id);
            var lista = MODEL_GetListFromSQL<Cliente>(sqlFind);
            return lista != null ? lista.FirstOrDefault() : null;
        }        
        #endregion

        #region Salvar e Deletar
        public void SalvaHorario(Horario pHorario)
        {
            // Invalid records are never written; the message names the field reported by
            // GetCampoInvalido.
            if (pHorario.IsValido())
            {
                // Checks for a booking at the same service, professional, date and start time
                // before inserting.
                var local = GetHorario(pHorario.servicos_id, pHorario.profissional_id, 0, pHorario.data, pHorario.hora_inicio);

                if (local != null)
                {
                    var cliente = this.clientes.GetClienteById(local.cliente_id);

                    // On yes, only the client of the existing record changes before it is saved;
                    // on no, nothing is saved.
                    if (Mensagem.PerguntaSimNao("Existe um agendamento as " + local.hora_inicio +" para "+ cliente.nome + ". Deseja sobrescrever?"))
                    {
                        local.cliente_id = pHorario.cliente_id;
                        MODEL_SalvaSemConfirmacao<Horario>(local);
                    }
                }
                else
                {
                    // With no conflict, the new appointment is saved exactly as given.
                    MODEL_SalvaSemConfirmacao<Horario>(pHorario);
                }
            }
            else
            {
                Mensagem.Show("O campo " + pHorario.GetCampoInvalido() + " deve ser inserido.", "Atenção");
            }           
        }        
        #endregion
    }
}
