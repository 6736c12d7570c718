/*
 * Builds the application's database schema by declaring tables one after another and asking each
 * to create itself. CriarTabelas is the entry point and passes the database name to
 * _executarGerador. That method first stores the name in the shared static
 * Definicoes.BancoDadosNome. It then runs a long fixed sequence of blocks, and each block builds a
 * Tabela, appends Campo column definitions to its Campos list and calls Criar. Foreign keys are
 * expressed with ChaveEstrangeira, which names a target table and its Codigo column. The blocks
 * are ordered so that tables such as Paises, Empresas, Usuarios, Documentos and Produtos are
 * defined before the tables whose foreign keys point to them. A few Campo objects (Codigo,
 * Descricao, Designacao) are built once and the same instances are added to many tables.
 */
using static ObteTo.Definicoes.Constante;

namespace ObteTo.Database
{
    /// <summary>
    /// The class has no fields. The only state its code touches is the static
    /// Definicoes.BancoDadosNome, so separate GerardorBD instances behave the same and share that
    /// one name.
    /// </summary>
    public class GerardorBD
    {
        /// <summary>
        /// Public entry point for schema creation. It only forwards the database name to
        /// _executarGerador, so all the work, including setting the shared name, happens there.
        /// </summary>
        public void CriarTabelas(string BancoDadosNome)
        {
            // The call passes the name straight through with no checks, so a null or empty
            // BancoDadosNome reaches Definicoes.BancoDadosNome unchanged.
            _executarGerador(BancoDadosNome);
        }

        #region BANCO DE DADOS

        /// <summary>
        /// Declares every table in a single pass. For each block it assigns a fresh Tabela to the
        /// local variable, appends Campo definitions in the order written, then calls Criar.
        /// Because tabela is reassigned at the start of each block, each Criar sees only that
        /// block's columns. Nothing here catches exceptions, so if a Criar call throws, the method
        /// stops and none of the later blocks are run.
        /// </summary>
        public void _executarGerador(string BancoDadosNome)
        {
            // This is written before any Criar call and replaces whatever name an earlier call
            // stored. The field is static, so anything that reads it afterwards, in this run or
            // elsewhere in the process, sees the name passed here.
            Definicoes.BancoDadosNome = BancoDadosNome;
            Tabela tabela = new Tabela("");

            //Campos
            Campo Codigo = new Campo(Campo.Codigo, TipodeDados.INTEIRO, Campo.Atributos.AUTO_INCREMENTO, Campo.Atributos.CHAVE_PRIMARIA);
            // Descricao, like Codigo and Designacao, is built once, and the same object is
            // appended to many tables. Each Campos list holds a reference to it, so changing a
            // property of one of these shared objects would change that column in every table that
            // took it. Blocks that want Descricao with a different type create a new Campo with
            // Campo.Descricao instead, as in Modulos and Estado.
            Campo Descricao = new Campo(Campo.Descricao, TipodeDados.TEXTOCURTO);

            // Designacao reuses the Campo.Descricao column name but adds Atributos.UNICO. Tables
            // that take Designacao therefore get a description column carrying that attribute.
            // Tables that take Descricao get the same column name without it.
            Campo Designacao = new Campo(Campo.Descricao, TipodeDados.TEXTOCURTO, Campo.Atributos.UNICO);

            //tabela  VersaoBD
            tabela = new Tabela(Tabela.versaobd);
            // Codigo is the shared column built with AUTO_INCREMENT and CHAVE_PRIMARIA, and almost
            // every block adds it first. It is also the column every ChaveEstrangeira in this
            // method points at. Perguntas, Fornecedor, cliente and movvendaprodutoretalho are
            // defined here without it.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.versao, TipodeDados.INTEIRO));
            // UltimoAcesso is declared as TEXTOCURTO, not as DATA or DATATIMESQL like the date and
            // time columns elsewhere in this method.
            tabela.Campos.Add(new Campo(Campo.UltimoAcesso, TipodeDados.TEXTOCURTO));
            // Every block ends with Criar once its columns are in place. The next block assigns a
            // new Tabela to the same variable, so this instance is not touched again.
            tabela.Criar();
            //tabela  ChaveServer
            tabela = new Tabela(Tabela.chaveserver);
            // chaveserver holds only the key column and a single Chave column of type TEXTO.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Chave, TipodeDados.TEXTO));
            tabela.Criar();
            //tabela Modulos
            tabela = new Tabela(Tabela.Modulos);
            // Modulos is created early because many later tables declare CodModulo foreign keys to
            // its Codigo: Acessos, Permicoes, every Conf_ table, TurnoVendedor and Documentos. Its
            // description column is a new TEXTOPEQUENO Campo, not the shared Descricao object.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTOPEQUENO));
            tabela.Criar();
            //tabela estado
            tabela = new Tabela(Tabela.Estado);
            // Estado must exist before the tables whose CodEstado points to it: Permicoes,
            // Passowordexpi, Documentos, Veiculos, Rest_areaconsumo, Rest_mesas, Movvendas, Mesas,
            // SubMesas, Mesa_Conta and Ordens_Servicos. Its Descricao is a fresh TEXTO column.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTO));
            tabela.Criar();
            //Tabela Paises
            tabela = new Tabela(Tabela.Paises);
            // Paises, Provincias and Municipios form a chain. Each later table carries an INTEIRO
            // foreign key to the Codigo of the one above it, so the three must be created in this
            // order.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Criar();
            //Tabela Provincias
            tabela = new Tabela(Tabela.Provincias);
            tabela.Campos.Add(Codigo);
            // Every foreign key in this method has the same shape: an INTEIRO column whose
            // ChaveEstrangeira names a target table and Campo.Codigo. Here CodPais points to
            // Paises.Codigo.
            tabela.Campos.Add(new Campo(Campo.CodPais, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Paises, Campo.Codigo)));
            tabela.Campos.Add(Designacao);
            // Abreviatura is a separate TEXTOPEQUENO column beside Designacao. Only Designacao
            // carries the UNICO attribute.
            tabela.Campos.Add(new Campo(Campo.Abreviatura, TipodeDados.TEXTOPEQUENO));
            tabela.Criar();
            //Tabela Municipios
            tabela = new Tabela(Tabela.Municipios);
            tabela.Campos.Add(Codigo);
            // CodProvincia links each municipality to Provincias. Municipios is in turn the target
            // of Funcionarios.CodMunicipio, which is defined further down.
            tabela.Campos.Add(new Campo(Campo.CodProvincia, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Provincias, Campo.Codigo)));
            tabela.Campos.Add(Designacao);
            tabela.Criar();
            //Tabela regimetributacao
            tabela = new Tabela(Tabela.regimetributacao);
            // regimetributacao uses the shared, non-unique Descricao. The Regime column of
            // Empresas, just below, is a TEXTO column rather than a foreign key to this table.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Descricao);
            tabela.Criar();
            //Tabela Empresas
            tabela = new Tabela(Tabela.Empresas);
            // Empresas has to be created before the tables that point to it through CodEmpresa:
            // Entidades, every Conf_ table, TurnoVendedor, Documentos, Armazem, ContaBancaria and
            // Mesas. Its address parts (Provincia, Cidade, Rua, Edificio) are plain TEXTO columns,
            // not links to Provincias or Municipios.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.NomeComercial, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Nif, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Regime, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.RegistoComercial, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.RazaoSocial, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Identificador, TipodeDados.TEXTOPEQUENO));
            // Logotipo uses IMAGEMMYSQL, the same type given to the Foto, Barra, imagemP, imagemS
            // and Imagem columns in other tables.
            tabela.Campos.Add(new Campo(Campo.Logotipo, TipodeDados.IMAGEMMYSQL));
            tabela.Campos.Add(new Campo(Campo.Telefone, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Email, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Site, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Provincia, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Cidade, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Rua, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Edificio, TipodeDados.TEXTO));
            // status closes the column list as an INTEIRO. The same column name is also INTEIRO in
            // Entidades, Perfil, Usuarios, LogUsuario, MaquinaModulo, UsuarioArmazem,
            // ProdutoUnidade, Stock, ContaBancaria and FormaPagamentoContaBancaria.
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela TipoEntidades
            tabela = new Tabela(Tabela.TipoEntidades);
            // TipoEntidades, Sexos and EstadoCivil each carry only Codigo and the UNICO
            // Designacao. Entidades and Funcionarios reference them, so they sit above those
            // tables.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Criar();
            //Tabela Sexos
            tabela = new Tabela(Tabela.Sexos);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Criar();
            //Tabela EstadoCivil
            tabela = new Tabela(Tabela.EstadoCivil);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Criar();
            //Tabela Unidades
            tabela = new Tabela(Tabela.Unidades);
            // Unidades adds a TEXTOCURTO Unidade column to Codigo and Designacao.
            // ProdutoUnidade.CodUnidade points to it.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.Unidade, TipodeDados.TEXTOCURTO));
            tabela.Criar();
            //Tabela tema
            tabela = new Tabela(Tabela.Tema);
            // Tema uses the same shared Descricao object as regimetributacao.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Descricao);
            tabela.Criar();
            //Tabela Bancos
            tabela = new Tabela(Tabela.Bancos);
            // Bancos is the target of ContaBancaria.CodBanco, which is declared much later.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Criar();
            //Tabela Entidades
            tabela = new Tabela(Tabela.Entidades);
            // Entidades depends on TipoEntidades, Sexos and Empresas, all created above. Moradas,
            // Documentos, Ordens_Servicos and Contrato declare CodEntidade foreign keys back to
            // it.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Identificador, TipodeDados.TEXTOPEQUENO));
            // Nome is reached through the full ObteTo.Definicoes.Constante.Campo path instead of
            // the bare Campo used on the surrounding lines. The constant therefore comes from that
            // nested type whatever the bare name Campo resolves to in this namespace, so keep the
            // full form when copying the line.
            tabela.Campos.Add(new Campo(ObteTo.Definicoes.Constante.Campo.Nome, TipodeDados.TEXTOCURTO));
            // Email is TEXTOCURTO here but TEXTO in Empresas and Funcionarios. The column
            // definitions are independent, so changing one table's type leaves the others as they
            // are.
            tabela.Campos.Add(new Campo(Campo.Email, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Contribuinte, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Telefone, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.CodTipoEntidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.TipoEntidades, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Foto, TipodeDados.IMAGEMMYSQL));
            tabela.Campos.Add(new Campo(Campo.Serie, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Potencia, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Ficha, TipodeDados.TEXTOCURTO));
            // DataNascimento uses DATA here and again in Funcionarios.
            tabela.Campos.Add(new Campo(Campo.DataNascimento, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.CodSexo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Sexos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela Moradas
            tabela = new Tabela(Tabela.Moradas);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTOCURTO));
            // CodEntidade ties each Moradas row to Entidades.Codigo. It has no UNICO attribute, so
            // this definition lets one entity have any number of rows.
            tabela.Campos.Add(new Campo(Campo.CodEntidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Entidades, Campo.Codigo)));
            tabela.Criar();
            //Tabela Funcionarios
            tabela = new Tabela(Tabela.Funcionarios);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.CodEntidade, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.DataNascimento, TipodeDados.DATA));
            // Funcionarios needs Municipios, EstadoCivil and Sexos to exist first. It is itself
            // the target of Usuarios.CodFuncionario, confirmarturno.CodSupervisor,
            // StockSaidaTecnico, rest_garson and Movvendas.
            tabela.Campos.Add(new Campo(Campo.CodMunicipio, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Municipios, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEstadoCivil, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.EstadoCivil, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodSexo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Sexos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Email, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Telefone, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Telefone2, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.SegurancaSocial, TipodeDados.TEXTO));
            // Tecnico is stored as a plain INTEIRO with no foreign key.
            tabela.Campos.Add(new Campo(Campo.Tecnico, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela Perfil
            tabela = new Tabela(Tabela.Perfil);
            // Perfil is referenced by both PerfilAcessos.CodPerfil and Usuarios.CodPerfil, so it
            // is created before either. Pos and status are INTEIRO columns.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.Pos, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela acessos
            tabela = new Tabela(Tabela.Acessos);
            tabela.Campos.Add(Codigo);
            // Acessos links to Modulos through CodModulo. Parente is a plain INTEIRO, so whatever
            // row it refers to is not declared as a foreign key here.
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Parente, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTO));
            tabela.Criar();
            //Tabela perfil acessos
            tabela = new Tabela(Tabela.PerfilAcessos);
            tabela.Campos.Add(Codigo);
            // PerfilAcessos joins Perfil to Acessos with one foreign key each. No UNICO attribute
            // is set, so this definition allows the same profile and access pair to be stored more
            // than once.
            tabela.Campos.Add(new Campo(Campo.CodPerfil, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Perfil, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodAcesso, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Acessos, Campo.Codigo)));
            tabela.Criar();
            //Tabela Permicoes
            tabela = new Tabela(Tabela.Permicoes);
            tabela.Campos.Add(Codigo);
            // Permicoes links to Modulos here and to Estado further down. The eight permicao
            // columns between them are all TEXTOCURTO.
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(Descricao);

            tabela.Campos.Add(new Campo(Campo.permicaoVendas, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.permicaoFinancas, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.permicaousuarios, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.permicaoCadastro, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.permicaoProdutos, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.permicaoMeuturno, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.permicaoRelatorios, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.permicaoOutros, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            // Nivel and Apaga are single CHAR1 columns, the type used throughout this method for
            // the many one-letter setting columns in the Conf_ tables.
            tabela.Campos.Add(new Campo(Campo.Nivel, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Apaga, TipodeDados.CHAR1));
            tabela.Criar();
            //Tabela Usuarios
            tabela = new Tabela(Tabela.Usuarios);
            tabela.Campos.Add(Codigo);
            // Usuarios depends on Funcionarios and Perfil. It is the target of CodUsuario in
            // LogUsuario, Perguntas, Passowordexpi, TurnoVendedor, Documentos and UsuarioArmazem,
            // so it must be created before all of them.
            tabela.Campos.Add(new Campo(Campo.CodFuncionario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Funcionarios, Campo.Codigo)));
            // Username is TEXTOCURTO with no UNICO attribute. Password and OldPassword use
            // TEXTOLONGOMYSQL.
            tabela.Campos.Add(new Campo(Campo.Username, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Password, TipodeDados.TEXTOLONGOMYSQL));
            tabela.Campos.Add(new Campo(Campo.OldPassword, TipodeDados.TEXTOLONGOMYSQL));
            tabela.Campos.Add(new Campo(Campo.StatusPass, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.SomentePOS, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.CodPerfil, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Perfil, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela LogUsuario
            tabela = new Tabela(Tabela.LogUsuario);
            tabela.Campos.Add(Codigo);
            // LogUsuario pairs a Senha text column with a DataExpiracao DATA per user.
            // Passowordexpi below has the same pair plus a CodEstado link.
            tabela.Campos.Add(new Campo(Campo.CodUsuario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Usuarios, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Senha, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.DataExpiracao, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();

            //Tabela MaquinaModulo
            tabela = new Tabela(Tabela.MaquinaModulo);
            // Modulo here is a TEXTOCURTO value, not a CodModulo foreign key, so this definition
            // does not tie it to the Modulos table.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Modulo, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();

            //Tabela Pergunta Usuario
            tabela = new Tabela(Tabela.Perguntas);
            // Perguntas has no Codigo column in this block, so it gets no auto-increment primary
            // key from this definition. Its rows are connected to a user only through CodUsuario
            // at the end of the list.
            tabela.Campos.Add(new Campo(Campo.Pergunta1, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Pergunta2, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Pergunta3, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Resposta1, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Resposta2, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Resposta3, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.CodUsuario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Usuarios, Campo.Codigo)));
            tabela.Criar();
            //Tabela Passowordexpi
            tabela = new Tabela(Tabela.Passowordexpi);
            tabela.Campos.Add(Codigo);
            // Passowordexpi links to both Usuarios and Estado, and both are already created at
            // this point.
            tabela.Campos.Add(new Campo(Campo.CodUsuario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Usuarios, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Senha, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.DataExpiracao, TipodeDados.DATA));
            tabela.Criar();
            //Tabela Conf_Assistente
            tabela = new Tabela(Tabela.Conf_assistente);
            // Conf_assistente starts a run of configuration tables, Conf_assistente through
            // Conf_sistemdesempenho. Each of them ends with CodModulo pointing to Modulos and
            // CodEmpresa pointing to Empresas, so every settings row is linked to one module and
            // one company.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Estado, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Ouvindo, TipodeDados.CHAR1));
            // Velocidade, Volume and Confianca are INTEIRO, while the on-row switches around them
            // are CHAR1 and Voz is TEXTOCURTO.
            tabela.Campos.Add(new Campo(Campo.Velocidade, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Volume, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Lercaixa, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Usar, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Voz, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Confianca, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //Tabela Menu CONF_FINANÇAS
            tabela = new Tabela(Tabela.Conf_financa);
            tabela.Campos.Add(Codigo);
            // The rate and amount columns of Conf_financa use DECIMAL2. Retencaoinfo and
            // Limitedebito are CHAR1, and Secundaria is INTEIRO.
            tabela.Campos.Add(new Campo(Campo.TaxaRetencao, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.TaxaFormacao, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.ValorRetencao, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Retencaoinfo, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.SeloImposto, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Limitedebito, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Secundaria, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //Tabela CONF_PAPEL
            tabela = new Tabela(Tabela.Conf_papel);
            // Apart from Codigo and the closing CodModulo and CodEmpresa keys, Conf_papel's
            // columns are a mix of INTEIRO, CHAR1 and one TEXTOCURTO column.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.FR, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.FT, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.RC, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.ORC, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.PF, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.OT, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.PD, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.OS, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //Tabela Menu CONF_POSTO VENDA
            tabela = new Tabela(Tabela.Conf_postovenda);
            tabela.Campos.Add(Codigo);
            // Most Conf_postovenda columns up to Saidaporpedido are CHAR1. The numeric settings
            // after them (Pos, Documento, Prazo, DiaMulta) are INTEIRO, and Multa is DECIMAL2.
            tabela.Campos.Add(new Campo(Campo.Altenativo, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Insufiente, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Modograde, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Leitorbarra, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Quantidade, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Ordenaralfabeto, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Monstraimposto, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Saidaporpedido, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Pos, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Documento, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Prazo, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.DiaMulta, TipodeDados.INTEIRO));
            // Multa is DECIMAL2 here, and it keeps that type in StockSaida, Contrato and
            // PagamentoContrato.
            tabela.Campos.Add(new Campo(Campo.Multa, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Observacao, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //tabela Menu CONF_PRINT
            tabela = new Tabela(Tabela.Conf_print);
            tabela.Campos.Add(Codigo);
            // Conf_print keeps three groups of settings, one each for A4, ticket and pedido
            // output. Each group has a TEXTOCURTO description and an INTEIRO copy count, and some
            // groups add a CHAR1 flag.
            tabela.Campos.Add(new Campo(Campo.DescricaoA4, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Mensagem, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Qualidade, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.CopiasA4, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Cor, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.DescricaoTicktet, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.CopiasTictet, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Visualizar, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.DescricaoPedido, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.CopiasPedido, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.VisualizarPedido, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //Tabela Menu CONF_SEGURAÇA
            tabela = new Tabela(Tabela.Conf_seguranca);
            tabela.Campos.Add(Codigo);
            // Diaexpiracao is declared as TEXTOPEQUENO, not as an INTEIRO like the day counts in
            // other tables. The password-rule columns after it are CHAR1.
            tabela.Campos.Add(new Campo(Campo.Diaexpiracao, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Minimo, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Maiscula, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Menoscula, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Numero, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Especial, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Copiaauto, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //Tabela Menu CONF_SISTEMDESEMPENHO
            tabela = new Tabela(Tabela.Conf_sistemdesempenho);
            tabela.Campos.Add(Codigo);
            // In Conf_sistemdesempenho, Prazo and Eliminarsegurdia are the INTEIRO columns, and
            // the switches between them are CHAR1.
            tabela.Campos.Add(new Campo(Campo.Prazo, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Entradacadastro, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Recalcular, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Comprar, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Relatonline, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Otimizar, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Eliminarsegur, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Eliminarsegurdia, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //Tabela Moeda
            tabela = new Tabela(Tabela.Moeda);
            // Moeda is created before Cambios, which holds two foreign keys to it. Padrao is CHAR1
            // here, whereas Armazem declares its Padrao as INTEIRO.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Localizacao, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Moeda, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.MoedaPlural, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Simbolo, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.UnidadeFracionaria, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.UnidadeFracionariaPlural, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Sigla, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Padrao, TipodeDados.CHAR1));
            tabela.Criar();
            //Tabela Familias
            tabela = new Tabela(Tabela.Familias);
            // Familias carries the UNICO Designacao and two IMAGEMMYSQL columns.
            // Produtos.CodFamilia points to it.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.imagemP, TipodeDados.IMAGEMMYSQL));
            tabela.Campos.Add(new Campo(Campo.imagemS, TipodeDados.IMAGEMMYSQL));
            tabela.Criar();
            //tabela Fornecedor
            tabela = new Tabela(Tabela.Fornecedor);
            // Fornecedor consists of a single CodEntidade column marked Atributos.UNICO. It has no
            // Codigo and no ChaveEstrangeira, so this definition does not check the value against
            // Entidades.
            tabela.Campos.Add(new Campo(Campo.CodEntidade, TipodeDados.INTEIRO, Campo.Atributos.UNICO));
            tabela.Criar();
            //Tabela TurnoVendedor
            tabela = new Tabela(Tabela.TurnoVendedor);
            // TurnoVendedor must come before confirmarturno, Documentos and Pagamentos, since each
            // of them declares a CodTurno foreign key to it. Abertura and Fecho use DATATIMESQL.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Abertura, TipodeDados.DATATIMESQL));
            tabela.Campos.Add(new Campo(Campo.Fecho, TipodeDados.DATATIMESQL));
            // The cash amounts of a turno, from Informado to Quebra, are all DECIMAL2.
            tabela.Campos.Add(new Campo(Campo.Informado, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.ValorInicial, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Numerario, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.ValorFinalBank, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Excesso, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Saldo, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Quebra, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Estado, TipodeDados.TEXTOPEQUENO));
            // NumeroVenda is TEXTOPEQUENO here but INTEIRO in Documentos.
            tabela.Campos.Add(new Campo(Campo.NumeroVenda, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Ano, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.CodUsuario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Usuarios, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Observacao, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //Tabela confirmarTurno
            tabela = new Tabela(Tabela.confirmarturno);
            tabela.Campos.Add(Codigo);
            // CodSupervisor points to Funcionarios.Codigo, not Usuarios. confirmarturno therefore
            // needs both TurnoVendedor and Funcionarios to exist.
            tabela.Campos.Add(new Campo(Campo.CodTurno, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.TurnoVendedor, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodSupervisor, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Funcionarios, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Data, TipodeDados.DATATIMESQL));
            tabela.Criar();
            //Tabela TipoDocumento
            tabela = new Tabela(Tabela.TipoDocumento);
            // TipoDocumento is referenced by Documentos.CodTipoDocumento. Financeiro and Stock are
            // TEXTOPEQUENO columns, and Pos is INTEIRO.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.Abreviatura, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Financeiro, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Stock, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Pos, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela Documentos
            tabela = new Tabela(Tabela.Documentos);
            // Documentos is the table that many later ones hang from. It links to Empresas,
            // Usuarios, Entidades, TurnoVendedor, TipoDocumento, Modulos and Estado, all created
            // above. It is then referenced by the note, stock, receipt, payment, transfer,
            // restaurant, service-order and contract tables that follow.
            tabela.Campos.Add(Codigo);
            // Data is a DATA column, while the time of the document is kept separately in Hora as
            // DATATIMESQL further down.
            tabela.Campos.Add(new Campo(Campo.Data, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodUsuario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Usuarios, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEntidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Entidades, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodTurno, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.TurnoVendedor, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodTipoDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.TipoDocumento, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodModulo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Modulos, Campo.Codigo)));
            // Total, ContraValor, PorPagar and Retido in Documentos are DECIMAL2. ContraMoeda is a
            // short text column, not a link to Moeda.
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.ContraValor, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.ContraMoeda, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.NumDocumento, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.DataVencimento, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.Sigla, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Via, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Hash, TipodeDados.TEXTOCURTO));
            // Like the line in Entidades, Nome is taken through the full
            // ObteTo.Definicoes.Constante.Campo path. Copy it as written rather than shortening it
            // to Campo.Nome.
            tabela.Campos.Add(new Campo(ObteTo.Definicoes.Constante.Campo.Nome, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Morada, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.PorPagar, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.LocalEntrega, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.NumeroVenda, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Ano, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Retificado, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Pendente, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Facturado, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Retido, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Foto, TipodeDados.IMAGEMMYSQL));
            tabela.Campos.Add(new Campo(Campo.Barra, TipodeDados.IMAGEMMYSQL));
            tabela.Campos.Add(new Campo(Campo.Hora, TipodeDados.DATATIMESQL));
            // Observacao is TEXTOLONGOMYSQL here. Other tables give their Observacao column TEXTO,
            // TEXTOCURTO or TEXTOPEQUENO.
            tabela.Campos.Add(new Campo(Campo.Observacao, TipodeDados.TEXTOLONGOMYSQL));
            tabela.Campos.Add(new Campo(Campo.Mesa, TipodeDados.TEXTOPEQUENO));
            tabela.Criar();
            //Tabela DocumentoNotaCredito
            tabela = new Tabela(Tabela.DocumentoNotaCredito);
            tabela.Campos.Add(Codigo);
            // Only CodDocumento carries a ChaveEstrangeira to Documentos. CodNotaCredito is a
            // plain INTEIRO.
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodNotaCredito, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Nota, TipodeDados.TEXTOLONGOMYSQL));
            tabela.Campos.Add(new Campo(Campo.Observacao, TipodeDados.TEXTOLONGOMYSQL));
            tabela.Criar();
            //Tabela DocumentoNotaDebito
            tabela = new Tabela(Tabela.DocumentoNotaDebito);
            tabela.Campos.Add(Codigo);
            // DocumentoNotaDebito has the same shape as the start of DocumentoNotaCredito: a
            // foreign-key CodDocumento plus a plain INTEIRO CodNotaDebito.
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodNotaDebito, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela Combustivel
            tabela = new Tabela(Tabela.Combustivel);
            // Combustivel is a Codigo and Designacao lookup table that Veiculos.CodCombustivel
            // points to.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Criar();
            //Tabela Veiculos
            tabela = new Tabela(Tabela.Veiculos);
            tabela.Campos.Add(Codigo);
            // Veiculos links to Estado and Combustivel. Cor is TEXTOCURTO here, while Conf_print
            // uses CHAR1 and Pecas_Ordem uses TEXTO for columns with the same name.
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Campos.Add(Descricao);
            tabela.Campos.Add(new Campo(Campo.Matricula, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.KmHoras, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.CapacidadeToneladas, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.AnoFabrico, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Modelo, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Marca, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Cor, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.CodCombustivel, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Combustivel, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Imagem, TipodeDados.IMAGEMMYSQL));
            tabela.Criar();
            //Tabela guiaremessa
            tabela = new Tabela(Tabela.guiaremessa);
            tabela.Campos.Add(Codigo);
            // guiaremessa points to Veiculos through CodViatura but also keeps its own Viatura and
            // Matricula text columns. Nothing in this definition keeps those copies in step with
            // the Veiculos row.
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodViatura, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Veiculos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.LocalOrigem, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.LocalEntrega, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Viatura, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Matricula, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.DataEntrega, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.Facturado, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela Impostos
            tabela = new Tabela(Tabela.Impostos);
            // Impostos, ImpostoTaxa and Produtos form a chain. ImpostoTaxa.CodImposto points here,
            // and Produtos.CodTaxa points to ImpostoTaxa.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.Abreviatura, TipodeDados.TEXTOPEQUENO));
            tabela.Criar();
            //Tabela ImpostoTaxa
            tabela = new Tabela(Tabela.ImpostoTaxa);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.CodImposto, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Impostos, Campo.Codigo)));
            // Taxa holds the rate as DECIMAL2, alongside its own UNICO Designacao.
            tabela.Campos.Add(new Campo(Campo.Taxa, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela Armazem
            tabela = new Tabela(Tabela.Armazem);
            // Armazem links to Empresas. It is referenced by UsuarioArmazem, Stock, Movvendas and
            // twice by TransferenciaProdutoArmazem, so it sits above all of them.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Descricao);
            tabela.Campos.Add(new Campo(Campo.Localizacao, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Padrao, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //Tabela UsuarioArmazem
            tabela = new Tabela(Tabela.UsuarioArmazem);
            tabela.Campos.Add(Codigo);
            // UsuarioArmazem joins Armazem and Usuarios and adds a status INTEIRO. No UNICO
            // attribute prevents a repeated pair.
            tabela.Campos.Add(new Campo(Campo.CodArmazem, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Armazem, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodUsuario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Usuarios, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela Motivo isensao
            tabela = new Tabela(Tabela.Motivoisensao);
            tabela.Campos.Add(Codigo);
            // Motivoisensao is not the target of any ChaveEstrangeira in this method.
            // Produtos.CodIsencaoIva is a plain INTEIRO, and StockSaida.MotivoIsencao is
            // TEXTOPEQUENO.
            tabela.Campos.Add(new Campo(Campo.CodigoIsencao, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Motivo, TipodeDados.TEXTOCURTO));
            tabela.Criar();
            //Tabela Produtos
            tabela = new Tabela(Tabela.Produtos);
            // Produtos needs ImpostoTaxa and Familias to exist first. ProdutoUnidade, Stock,
            // Movvendas, Pecas_Ordem.CodServico and Contrato.CodServico point back to it.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Barra, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.CodTaxa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.ImpostoTaxa, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodFamilia, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Familias, Campo.Codigo)));
            // The columns from Servico to Cozinha are all INTEIRO except Internacional, which is
            // TEXTOCURTO.
            tabela.Campos.Add(new Campo(Campo.Servico, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.ServicoTecnico, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Lote, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Serie, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Balanca, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Orcamento, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.ServicoVariavel, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Dimensao, TipodeDados.INTEIRO));
            // TaxaFormacao is INTEIRO in Produtos but DECIMAL2 in Conf_financa and StockSaida.
            tabela.Campos.Add(new Campo(Campo.TaxaFormacao, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Revendedor, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Internacional, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Kit, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Interno, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Cozinha, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Foto, TipodeDados.IMAGEMMYSQL));
            tabela.Campos.Add(new Campo(Campo.TaxaUrgente, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.SuperTaxaUrgente, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.CodIsencaoIva, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela  ProdutoUnidade
            tabela = new Tabela(Tabela.ProdutoUnidade);
            tabela.Campos.Add(Codigo);
            // ProdutoUnidade pairs a product with a unit and holds quantity, prices and cost as
            // DECIMAL2. StockEntrada, StockSaida, StockInventario and TransferenciaProdutoArmazem
            // all point to it through CodProdutoUnidade.
            tabela.Campos.Add(new Campo(Campo.CodProduto, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Produtos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodUnidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Unidades, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Qtdade, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Preco, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.PrecoVenda, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Custo, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela licencas
            tabela = new Tabela(Tabela.licencas);
            tabela.Campos.Add(Codigo);
            // licencas holds four TEXTOLONGO columns next to Codigo.
            tabela.Campos.Add(new Campo(Campo.licencasK, TipodeDados.TEXTOLONGO));
            tabela.Campos.Add(new Campo(Campo.licencasK2, TipodeDados.TEXTOLONGO));
            tabela.Campos.Add(new Campo(Campo.licencasK3, TipodeDados.TEXTOLONGO));
            tabela.Campos.Add(new Campo(Campo.licencasK4, TipodeDados.TEXTOLONGO));
            tabela.Criar();
            //Tabela Stock
            tabela = new Tabela(Tabela.Stock);
            // Stock pairs a product with an armazem and a DECIMAL2 Qtdade. No UNICO attribute is
            // set on the pair. StockEntrada, StockInventario and Movvendas.CodQtd point back to
            // it.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.CodProduto, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Produtos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodArmazem, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Armazem, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Qtdade, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Inventario, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela StockEntrada
            tabela = new Tabela(Tabela.StockEntrada);
            tabela.Campos.Add(Codigo);
            // StockEntrada needs Stock, Documentos and ProdutoUnidade to exist. EntradaLote,
            // StockSaida, StockSaidaEntrada and TransferenciaProdutoArmazem reference it through
            // CodEntrada or CodStockEntrada.
            tabela.Campos.Add(new Campo(Campo.CodStock, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Stock, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodProdutoUnidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.ProdutoUnidade, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Custo, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Taxa, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.PrecoCompra, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Qtdade, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Actual, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Abreviatura, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.QtdadeUnidade, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Revendedor, TipodeDados.DECIMAL2));
            // CodFornecedor is a plain INTEIRO without a ChaveEstrangeira.
            tabela.Campos.Add(new Campo(Campo.CodFornecedor, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela EntradaLote
            tabela = new Tabela(Tabela.EntradaLote);
            tabela.Campos.Add(Codigo);
            // EntradaLote links each row to a StockEntrada row. It stores DataFabrico and
            // DataVencimento as DATA, and DiaLote, Expirado and PorExpirar as INTEIRO.
            tabela.Campos.Add(new Campo(Campo.CodEntrada, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.StockEntrada, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.DataFabrico, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.DataVencimento, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.DiaLote, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Expirado, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.PorExpirar, TipodeDados.INTEIRO));
            tabela.Criar();

            //Tabela StockSaida
            tabela = new Tabela(Tabela.StockSaida);
            tabela.Campos.Add(Codigo);
            // StockSaida links to Documentos, StockEntrada and ProdutoUnidade, so all three appear
            // above it. StockSaidaTecnico and StockSaidaEntrada point to it in turn.
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEntrada, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.StockEntrada, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodProdutoUnidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.ProdutoUnidade, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Barra, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Preco, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Multa, TipodeDados.DECIMAL2));
            // Qtdade is DECIMAL4 in StockSaida, while every other Qtdade column in this method is
            // DECIMAL2.
            tabela.Campos.Add(new Campo(Campo.Qtdade, TipodeDados.DECIMAL4));
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Custo, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Taxa, TipodeDados.DECIMAL2));
            // Desconto and ValorDesconto use DECIMAL20 here. recibo, PagamentoFornecedor and
            // Movvendas declare their Desconto as DECIMAL2.
            tabela.Campos.Add(new Campo(Campo.Desconto, TipodeDados.DECIMAL20));
            tabela.Campos.Add(new Campo(Campo.ValorDesconto, TipodeDados.DECIMAL20));
            tabela.Campos.Add(new Campo(Campo.Retencao, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Abreviatura, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.QtdadeNotaCredito, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.MotivoIsencao, TipodeDados.TEXTOPEQUENO));
            tabela.Campos.Add(new Campo(Campo.Isencao, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.TaxaSelo, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.TaxaFormacao, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Pedido, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Revendedor, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Internacional, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Observacao, TipodeDados.TEXTOLONGOMYSQL));
            // CodContaPrincipal and CodPlanoConta are plain INTEIRO columns with no foreign key.
            // Percentual uses DECIMAL4.
            tabela.Campos.Add(new Campo(Campo.CodContaPrincipal, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.CodPlanoConta, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Percentual, TipodeDados.DECIMAL4));
            tabela.Criar();
            //Tabela StockSaidaTecnico
            tabela = new Tabela(Tabela.StockSaidaTecnico);
            tabela.Campos.Add(Codigo);
            // StockSaidaTecnico connects a StockSaida row to a Funcionarios row with a DECIMAL2
            // quantity.
            tabela.Campos.Add(new Campo(Campo.CodStockSaida, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.StockSaida, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodFuncionario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Funcionarios, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Qtdade, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela StockInventario
            tabela = new Tabela(Tabela.StockInventario);
            tabela.Campos.Add(Codigo);
            // StockInventario mirrors the StockEntrada links (Stock, Documentos, ProdutoUnidade).
            // It stores Stock, Qtdade, Diferenca, Preco and Total as DECIMAL2.
            tabela.Campos.Add(new Campo(Campo.CodStock, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Stock, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodProdutoUnidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.ProdutoUnidade, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Stock, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Qtdade, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Diferenca, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Preco, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Observacao, TipodeDados.TEXTOPEQUENO));
            tabela.Criar();
            //Tabela StockSaidaEntrada
            tabela = new Tabela(Tabela.StockSaidaEntrada);
            tabela.Campos.Add(Codigo);
            // StockSaidaEntrada links one StockSaida row to one StockEntrada row with a DECIMAL2
            // Qtdade. Nothing here stops several rows for the same pair.
            tabela.Campos.Add(new Campo(Campo.CodStockSaida, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.StockSaida, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodStockEntrada, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.StockEntrada, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Qtdade, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela Notacredito
            tabela = new Tabela(Tabela.Notacredito);
            tabela.Campos.Add(Codigo);
            // Notacredito links to Documentos through CodDocNotacredito. Its Motivo is
            // TEXTOLONGOMYSQL, and Total is DECIMAL2.
            tabela.Campos.Add(new Campo(Campo.CodDocNotacredito, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            // Tipo is taken through the full ObteTo.Definicoes.Constante.Campo path, like Nome
            // above.
            tabela.Campos.Add(new Campo(ObteTo.Definicoes.Constante.Campo.Tipo, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Motivo, TipodeDados.TEXTOLONGOMYSQL));
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela Finalidadepagamento
            tabela = new Tabela(Tabela.Finalidadepagamento);
            // Finalidadepagamento is created just before DocumentoSaida and Notasaida, whose
            // CodMotivo and Codfinalidadepagamento columns point to it.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Descricao);
            tabela.Criar();
            //Tabela DocumentoSaida
            tabela = new Tabela(Tabela.DocumentoSaida);
            tabela.Campos.Add(Codigo);
            // DocumentoSaida attaches a Finalidadepagamento reason and a TEXTOLONGOMYSQL note to a
            // document.
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodMotivo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Finalidadepagamento, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Observacao, TipodeDados.TEXTOLONGOMYSQL));
            tabela.Criar();
            //Tabela Notasaida
            tabela = new Tabela(Tabela.Notasaida);
            tabela.Campos.Add(Codigo);
            // Notasaida carries the shared Descricao between its two foreign keys, to Documentos
            // and Finalidadepagamento.
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(Descricao);
            tabela.Campos.Add(new Campo(Campo.Codfinalidadepagamento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Finalidadepagamento, Campo.Codigo)));
            tabela.Criar();
            //Tabela recibo
            tabela = new Tabela(Tabela.recibo);
            tabela.Campos.Add(Codigo);
            // Both CodFactura and CodRecibo point to Documentos.Codigo, so each recibo row links
            // two Documentos rows. The amount columns after Descricao are all DECIMAL2.
            tabela.Campos.Add(new Campo(Campo.CodFactura, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodRecibo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(Descricao);
            tabela.Campos.Add(new Campo(Campo.Retido, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Recuperado, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Recebido, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.NotaCredito, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Desconto, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Imposto, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela PagamentoFornecedor
            tabela = new Tabela(Tabela.PagamentoFornecedor);
            tabela.Campos.Add(Codigo);
            // PagamentoFornecedor has the same layout as recibo, with Entregue in place of
            // Recebido. Both of its foreign keys also point to Documentos.
            tabela.Campos.Add(new Campo(Campo.CodFactura, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodRecibo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(Descricao);
            tabela.Campos.Add(new Campo(Campo.Retido, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Recuperado, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Entregue, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.NotaCredito, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Desconto, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Imposto, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela Pagamentorecibo
            tabela = new Tabela(Tabela.Pagamentorecibo);
            tabela.Campos.Add(Codigo);
            // Pagamentorecibo again links two Documentos rows, through CodRecibo and CodDocumento,
            // and adds a DECIMAL2 PorPagar.
            tabela.Campos.Add(new Campo(Campo.CodRecibo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.PorPagar, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela ContaBancaria

            tabela = new Tabela(Tabela.ContaBancaria);
            // ContaBancaria links to Bancos and Empresas and stores Iban as TEXTO.
            // FormaPagamentoContaBancaria below references it through CodConta.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.CodBanco, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Bancos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Iban, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela FormaPagamento
            tabela = new Tabela(Tabela.FormaPagamento);
            // FormaPagamento stores Numero as INTEIRO, whereas Pagamentos and Conf_seguranca
            // declare their Numero as TEXTOLONGO and CHAR1.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.Numero, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela  FormaPagamentoContaBancaria
            tabela = new Tabela(Tabela.FormaPagamentoContaBancaria);
            tabela.Campos.Add(Codigo);
            // FormaPagamentoContaBancaria joins a bank account to a payment form and adds its own
            // DECIMAL2 Taxa and an INTEIRO status. PagamentoConta points to it.
            tabela.Campos.Add(new Campo(Campo.CodConta, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.ContaBancaria, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodFormaPagamento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.FormaPagamento, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Taxa, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.status, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela Pagamentos
            tabela = new Tabela(Tabela.Pagamentos);
            // Pagamentos needs Documentos, FormaPagamento and TurnoVendedor to exist.
            // PagamentoConta and transferenciavalor reference it later.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTOLONGO));
            tabela.Campos.Add(new Campo(Campo.Numero, TipodeDados.TEXTOLONGO));
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodFormaPagamento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.FormaPagamento, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodTurno, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.TurnoVendedor, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Data, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.Hora, TipodeDados.DATATIMESQL));
            // Valor is DECIMAL2, while Recebido, Troco and Taxa in this table use DECIMAL4.
            tabela.Campos.Add(new Campo(Campo.Valor, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Recebido, TipodeDados.DECIMAL4));
            tabela.Campos.Add(new Campo(Campo.Troco, TipodeDados.DECIMAL4));
            tabela.Campos.Add(new Campo(Campo.Taxa, TipodeDados.DECIMAL4));
            tabela.Campos.Add(new Campo(Campo.Moeda, TipodeDados.TEXTOPEQUENO));
            tabela.Criar();
            //Tabela  Pagamento Conta
            tabela = new Tabela(Tabela.PagamentoConta);
            tabela.Campos.Add(Codigo);
            // PagamentoConta links a Pagamentos row to a FormaPagamentoContaBancaria row, and both
            // tables exist by this point.
            tabela.Campos.Add(new Campo(Campo.CodPagamento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Pagamentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodFormaConta, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.FormaPagamentoContaBancaria, Campo.Codigo)));
            tabela.Criar();
            //Tabela Pergunta Usuario
            tabela = new Tabela(Tabela.Perguntas);
            tabela.Campos.Add(new Campo(Campo.Pergunta1, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Pergunta2, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Pergunta3, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Resposta1, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Resposta2, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Resposta3, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.CodFuncionario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Funcionarios, Campo.Codigo)));
            tabela.Criar();
            //Tabela TransferenciaProdutoArmazem
            tabela = new Tabela(Tabela.TransferenciaProdutoArmazem);
            tabela.Campos.Add(Codigo);
            // TransferenciaProdutoArmazem holds two foreign keys to Armazem, CodArmazemOrigem and
            // CodArmazemDestino. Nothing in this definition requires the two to differ.
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEntrada, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.StockEntrada, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodProdutoUnidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.ProdutoUnidade, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodArmazemOrigem, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Armazem, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodArmazemDestino, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Armazem, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Qtdade, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela transferencia valor
            tabela = new Tabela(Tabela.transferenciavalor);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            // transferenciavalor points to Pagamentos twice, through CodpagamentoCredito and
            // CodpagamentoDebito. It also keeps ContaCredito and ContaDebito as TEXTOCURTO text.
            tabela.Campos.Add(new Campo(Campo.CodpagamentoCredito, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Pagamentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodpagamentoDebito, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Pagamentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.ContaCredito, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.ContaDebito, TipodeDados.TEXTOCURTO));
            tabela.Criar();
            //Tabela RestGarson ---------------------------------
            tabela = new Tabela(Tabela.rest_garson);
            tabela.Campos.Add(Codigo);
            // rest_garson links a Funcionarios row to a Datacadastro DATATIMESQL timestamp.
            tabela.Campos.Add(new Campo(Campo.CodFuncionario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Funcionarios, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Datacadastro, TipodeDados.DATATIMESQL));
            tabela.Criar();

            //Tabela Restaurante cliente

            tabela = new Tabela(Tabela.cliente);
            // cliente's only column is CodEntidade, marked CHAVE_PRIMARIA without AUTO_INCREMENT
            // and without a ChaveEstrangeira. Values are therefore supplied by whoever inserts,
            // and each value can appear once.
            tabela.Campos.Add(new Campo(Campo.CodEntidade, TipodeDados.INTEIRO, Campo.Atributos.CHAVE_PRIMARIA));
            tabela.Criar();
            //tabela Restaurante  MovVEndaProduto Retalho
            tabela = new Tabela(Tabela.movvendaprodutoretalho);
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodRetalho, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.produtoretalho, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Qtdade, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.QtdeActual, TipodeDados.DECIMAL2));
            tabela.Criar();
            //tabela Restaurante  areaconsumo
            tabela = new Tabela(Tabela.Rest_areaconsumo);
            // Rest_areaconsumo, Rest_mesas, Rest_movpartilhamesa and Movvendas form a chain, each
            // pointing to the one before it, so they must stay in this order.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Campos.Add(Designacao);
            tabela.Criar();
            //tabela Restaurante  Rest_mesas
            tabela = new Tabela(Tabela.Rest_mesas);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(Designacao);
            tabela.Campos.Add(new Campo(Campo.CodArea, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Rest_areaconsumo, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Cadeiras, TipodeDados.INTEIRO));
            // Venda, Reserva and Partilha are CHAR1 columns of each Rest_mesas row, and Cadeiras
            // is INTEIRO.
            tabela.Campos.Add(new Campo(Campo.Venda, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Reserva, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Partilha, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Criar();

            //tabela Restaurante  PAartilhamesa
            tabela = new Tabela(Tabela.Rest_movpartilhamesa);
            tabela.Campos.Add(Codigo);
            // Rest_movpartilhamesa links to Rest_mesas through CodMesa and uses the shared
            // Descricao.
            tabela.Campos.Add(new Campo(Campo.CodMesa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Rest_mesas, Campo.Codigo)));
            tabela.Campos.Add(Descricao);
            tabela.Criar();

            //tabela Restaurante  MovVendas
            tabela = new Tabela(Tabela.Movvendas);
            tabela.Campos.Add(Codigo);
            // Movvendas has the most foreign keys in this method: Rest_mesas, Estado,
            // Rest_movpartilhamesa, Produtos, Stock, Armazem, Documentos and Funcionarios. Each of
            // those tables is created above this block.
            tabela.Campos.Add(new Campo(Campo.CodMesa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Rest_mesas, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodPartilha, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Rest_movpartilhamesa, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodProduto, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Produtos, Campo.Codigo)));
            // CodQtd points to Stock.Codigo, even though its name differs from the CodStock used
            // in StockEntrada and StockInventario.
            tabela.Campos.Add(new Campo(Campo.CodQtd, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Stock, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodArmazem, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Armazem, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodFuncionario, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Funcionarios, Campo.Codigo)));
            tabela.Campos.Add(Descricao);
            tabela.Campos.Add(new Campo(Campo.Unidade, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Quantiadade, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Precounitario, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.QuantidadaMax, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Nomecliente, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Obsvenda, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Promocao, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Desconto, TipodeDados.DECIMAL2));
            // Cozinha and Serie are CHAR1 here. Produtos declares Cozinha as INTEIRO, and Serie
            // appears as INTEIRO in Produtos and TEXTOCURTO in Entidades.
            tabela.Campos.Add(new Campo(Campo.Cozinha, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.MetroQuadrado, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.QtdDecimal, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Expira, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Serie, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.Duracao, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Estado, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Custo, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Imposto, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Retencao, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Taxaselo, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.PrecoBase, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.PrecoOriginal, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Internacional, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Servico, TipodeDados.CHAR1));
            tabela.Campos.Add(new Campo(Campo.DataHoraPedido, TipodeDados.DATATIMESQL));
            tabela.Campos.Add(new Campo(Campo.DataHoraTermino, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Isento, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Motivo, TipodeDados.TEXTOCURTO));
            tabela.Campos.Add(new Campo(Campo.Tipopos, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Retificacao, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.TipoMain, TipodeDados.INTEIRO));
            tabela.Criar();

            //Tabela Cambios
            tabela = new Tabela(Tabela.Cambios);
            tabela.Campos.Add(Codigo);
            // Cambios points to Moeda twice, once for MoedaDestino and once for MoedaOrigem.
            // ValorOrigem and ValorPretendido are DECIMAL2.
            tabela.Campos.Add(new Campo(Campo.MoedaDestino, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Moeda, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.MoedaOrigem, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Moeda, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.ValorOrigem, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.ValorPretendido, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela Local
            tabela = new Tabela(Tabela.Local);
            // Local has only Codigo and a TEXTOLONGO Descricao. Mesas.CodLocal points to it.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTOLONGO));
            tabela.Criar();
            //Tabela Mesas
            tabela = new Tabela(Tabela.Mesas);
            // Mesas is separate from Rest_mesas. It links to Local, Estado and Empresas, stores
            // Numero as TEXTOLONGO and Lugares as DECIMAL2, and is referenced by Mesa_Conta.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Numero, TipodeDados.TEXTOLONGO));
            tabela.Campos.Add(new Campo(Campo.Lugares, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.CodLocal, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Local, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEmpresa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Empresas, Campo.Codigo)));
            tabela.Criar();
            //Tabela SubMesas
            tabela = new Tabela(Tabela.SubMesas);
            // SubMesas stores Identificador as TEXTOLONGO and links only to Estado.
            // Mesa_Conta.CodSubMesa points to it.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Identificador, TipodeDados.TEXTOLONGO));
            tabela.Campos.Add(new Campo(Campo.Lugares, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Criar();
            //Tabela Mesa_Conta
            tabela = new Tabela(Tabela.Mesa_Conta);
            // Mesa_Conta needs SubMesas, Mesas, Documentos and Estado to exist. It records the
            // opening and closing as DATA values.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Nomecliente, TipodeDados.TEXTOLONGO));
            tabela.Campos.Add(new Campo(Campo.DataAbertura, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.DataFecho, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.CodSubMesa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.SubMesas, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodMesa, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Mesas, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Criar();
            //Tabela Ordens_Servicos
            tabela = new Tabela(Tabela.Ordens_Servicos);
            // Ordens_Servicos links to Entidades, Estado and Documentos. Pecas_Ordem below points
            // to it through CodOrdem.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.CodEntidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Entidades, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Dataentrada, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.DataPrevista, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Estado, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Observacao, TipodeDados.TEXTO));
            tabela.Criar();
            //Tabela Tipo_Peças
            tabela = new Tabela(Tabela.Tipo_Pecas);
            // Tipo_Pecas, Marcas and EstadoPecas are Codigo plus TEXTO Descricao tables. They
            // exist so that Pecas_Ordem can reference them.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTO));
            tabela.Criar();
            //Tabela Marcas
            tabela = new Tabela(Tabela.Marcas);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTO));
            tabela.Criar();
            //Tabela EstadoPecas
            tabela = new Tabela(Tabela.EstadoPecas);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.Descricao, TipodeDados.TEXTO));
            tabela.Criar();
            //Tabela Pecas_Ordem
            tabela = new Tabela(Tabela.Pecas_Ordem);
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.CodOrdem, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Ordens_Servicos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodPeca, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Tipo_Pecas, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodServico, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Produtos, Campo.Codigo)));
            // CodEstado here points to EstadoPecas, not to Estado as every other CodEstado column
            // in this method does.
            tabela.Campos.Add(new Campo(Campo.CodEstado, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.EstadoPecas, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodMarca, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Marcas, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.Cor, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Quantiadade, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Precounitario, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Observacao, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Urgente, TipodeDados.INTEIRO));
            tabela.Criar();
            //Tabela Contrato
            tabela = new Tabela(Tabela.Contrato);
            // Contrato links to Documentos, Produtos (through CodServico) and Entidades. Duracao
            // is DECIMAL2 here, while Movvendas declares Duracao as INTEIRO.
            tabela.Campos.Add(Codigo);
            tabela.Campos.Add(new Campo(Campo.CodDocumento, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodServico, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Produtos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodEntidade, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Entidades, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.NumDocumento, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.DataInicio, TipodeDados.DATA));
            tabela.Campos.Add(new Campo(Campo.Precounitario, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Duracao, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Limite, TipodeDados.INTEIRO));
            tabela.Campos.Add(new Campo(Campo.Multa, TipodeDados.DECIMAL2));
            tabela.Criar();
            //Tabela PagamentoContrato
            tabela = new Tabela(Tabela.PagamentoContrato);
            tabela.Campos.Add(Codigo);
            // PagamentoContrato points to Documentos through CodRecibo and to Contrato through
            // CodContrato, so Contrato must stay above this block.
            tabela.Campos.Add(new Campo(Campo.CodRecibo, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Documentos, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.CodContrato, TipodeDados.INTEIRO, new ChaveEstrangeira(Tabela.Contrato, Campo.Codigo)));
            tabela.Campos.Add(new Campo(Campo.NumDocumento, TipodeDados.TEXTO));
            tabela.Campos.Add(new Campo(Campo.Multa, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Precounitario, TipodeDados.DECIMAL2));
            tabela.Campos.Add(new Campo(Campo.Total, TipodeDados.DECIMAL2));

            // The method returns nothing. A caller that gets control back learns only that no
            // exception escaped; it receives no list of which tables were created.
            tabela.Criar();
        }
        #endregion
    }
}
