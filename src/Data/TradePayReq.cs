using Newtonsoft.Json;

namespace ValdeLor.Data
{
  /// <summary>
  /// Gateway body for a barcode sale. Amounts are strings in yuan.
  /// </summary>
  public  class TradePayReq
    {
      /// <summary>
      /// 商户订单号
      /// </summary>
      public string ext_no;

      /// <summary>
      /// 条码
      /// </summary>
      public string auth_code;

      /// <summary>
      /// 总金额
      /// </summary>
      public string total_amount;

      /// <summary>
      /// 币种
      /// </summary>
      public string currency;

      /// <summary>
      /// 消费描述
      /// </summary>
      public string subject;

      /// <summary>
      /// 优惠金额
      /// </summary>
      public string discountable_amount;

      /// <summary>
      /// 不参与优惠金额
      /// </summary>
      public string undiscountable_amount;

    }
}
