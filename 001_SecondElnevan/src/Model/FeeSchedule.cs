using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model;

/// <summary>
/// Fee schedule grouped by operation: boarding, Lightning receive, Lightning send, offboarding and
/// refresh. Each group is a separate type.
/// </summary>
public class FeeSchedule : System.ComponentModel.DataAnnotations.IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FeeSchedule" /> class.
    /// </summary>
    /// <param name="board">Fees for converting on-chain funds to VTXOs (required)</param>
    /// <param name="lightningReceive">Fees for receiving via Lightning (required)</param>
    /// <param name="lightningSend">Fees for sending via Lightning (required)</param>
    /// <param name="offboard">Fees for converting VTXOs back on-chain (required)</param>
    /// <param name="refresh">Fees for refreshing VTXOs (required)</param>
    [JsonConstructor]
    public FeeSchedule(BoardFees board, LightningReceiveFees lightningReceive, LightningSendFees lightningSend, OffboardFees offboard, RefreshFees refresh)
    {
        // The five groups are stored as given, and a null group is not rejected here.
        Board = board;
        LightningReceive = lightningReceive;
        LightningSend = lightningSend;
        Offboard = offboard;
        Refresh = refresh;
    }

    /// <summary>
    /// Fees for converting on-chain funds to VTXOs
    /// </summary>
    /// <value>Fees for converting on-chain funds to VTXOs</value>
    [JsonPropertyName("board")]
    public BoardFees Board { get; set; }

    /// <summary>
    /// Fees for receiving via Lightning
    /// </summary>
    /// <value>Fees for receiving via Lightning</value>
    [JsonPropertyName("lightning_receive")]
    public LightningReceiveFees LightningReceive { get; set; }

    /// <summary>
    /// Fees for sending via Lightning
    /// </summary>
    /// <value>Fees for sending via Lightning</value>
    [JsonPropertyName("lightning_send")]
    public LightningSendFees LightningSend { get; set; }

    /// <summary>
    /// Fees for converting VTXOs back on-chain
    /// </summary>
    /// <value>Fees for converting VTXOs back on-chain</value>
    [JsonPropertyName("offboard")]
    public OffboardFees Offboard { get; set; }

    /// <summary>
    /// Fees for refreshing VTXOs
    /// </summary>
    /// <value>Fees for refreshing VTXOs</value>
    [JsonPropertyName("refresh")]
    public RefreshFees Refresh { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class FeeSchedule {\n");
        sb.Append("  Board: ").Append(Board).Append("\n");
        sb.Append("  LightningReceive: ").Append(LightningReceive).Append("\n");
        sb.Append("  LightningSend: ").Append(LightningSend).Append("\n");
        sb.Append("  Offboard: ").Append(Offboard).Append("\n");
        sb.Append("  Refresh: ").Append(Refresh).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    System.Collections.Generic.IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> System.ComponentModel.DataAnnotations.IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
    {
        // Nothing is checked at this level. The nested fee groups are not validated from here and
        // null groups pass, so each group needs its own validation.
        yield break;
    }
}
