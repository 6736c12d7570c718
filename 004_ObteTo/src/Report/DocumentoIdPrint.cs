/*
 * Identifies 29 document kinds by name, numbered 0 to 28 in declaration order with no explicit
 * values. Inserting a member mid-list shifts every later number, which matters wherever a value is
 * kept as an int.
 */
namespace ObteTo.Report
{
    public enum DocumentoIdPrint
    {
        GuiaTransporte,
        FacturaRecibo,
        Orcamento,
        Factura,
        FacturaRascunho,
        Recibo,
        Proforma,
        Notacredito,
        NotaDebito,
        GuiaRemessa,
        SaidaValorTurno,
        Pedido,
        NotaPagamento,
        Contacorrente,
        baixaproduto,
        transferenciaproduto,
        entradaemstock,
        Compraaforncedor,
        transferenciavalor,
        EntradaSaidavalor,
        Inventario,
        DepositoContacorrente,
        Avisovencimento,
        Confirmarturno,
        ResumoTurno,
        MovimentoTurno,
        ConsultadeMesa,
        PagamentoFornecedor,
        OrdemServico

    }
}
