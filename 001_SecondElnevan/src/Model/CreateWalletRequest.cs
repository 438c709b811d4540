using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using FileParameter = Second.Elnevan.Client.FileParameter;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;

namespace Second.Elnevan.Model;

/// <summary>
/// CreateWalletRequest
/// </summary>
public class CreateWalletRequest : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateWalletRequest" />.
    /// </summary>
    [JsonConstructor]
    public CreateWalletRequest(BarkNetwork network, Option<string?> arkServer = default, Option<string?> arkServerAccessToken = default, Option<int?> birthdayHeight = default, Option<ChainSourceConfig?> chainSource = default, Option<bool?> force = default, Option<int?> gapLimit = default, Option<string?> mnemonic = default)
    {
        // Only network is required. Every other argument defaults to an unset Option, which keeps
        // "not given" apart from an explicit null.
        Network = network;
        ArkServerOption = arkServer;
        ArkServerAccessTokenOption = arkServerAccessToken;
        BirthdayHeightOption = birthdayHeight;
        ChainSourceOption = chainSource;
        ForceOption = force;
        GapLimitOption = gapLimit;
        MnemonicOption = mnemonic;
    }

    /// <summary>
    /// Gets or Sets Network
    /// </summary>
    [JsonPropertyName("network")]
    public BarkNetwork Network { get; set; }

    /// <summary>
    /// Used to track the state of ArkServer
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<string?> ArkServerOption { get; private set; }

    /// <summary>
    /// Gets or Sets ArkServer
    /// </summary>
    [JsonPropertyName("ark_server")]
    public string? ArkServer { get { return this.ArkServerOption.Value; } set { this.ArkServerOption = new Option<string?>(value); } }

    /// <summary>
    /// Used to track the state of ArkServerAccessToken
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<string?> ArkServerAccessTokenOption { get; private set; }

    /// <summary>
    /// Gets or Sets ArkServerAccessToken
    /// </summary>
    [Obsolete]
    [JsonPropertyName("ark_server_access_token")]
    public string? ArkServerAccessToken { get { return this.ArkServerAccessTokenOption.Value; } set { this.ArkServerAccessTokenOption = new Option<string?>(value); } }

    /// <summary>
    /// Used to track the state of BirthdayHeight
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<int?> BirthdayHeightOption { get; private set; }

    /// <summary>
    /// Gets or Sets BirthdayHeight
    /// </summary>
    [JsonPropertyName("birthday_height")]
    public int? BirthdayHeight { get { return this.BirthdayHeightOption.Value; } set { this.BirthdayHeightOption = new Option<int?>(value); } }

    /// <summary>
    /// Used to track the state of ChainSource
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<ChainSourceConfig?> ChainSourceOption { get; private set; }

    /// <summary>
    /// Gets or Sets ChainSource
    /// </summary>
    [JsonPropertyName("chain_source")]
    public ChainSourceConfig? ChainSource { get { return this.ChainSourceOption.Value; } set { this.ChainSourceOption = new Option<ChainSourceConfig?>(value); } }

    /// <summary>
    /// Used to track the state of Force
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<bool?> ForceOption { get; private set; }

    /// <summary>
    /// Gets or Sets Force
    /// </summary>
    [JsonPropertyName("force")]
    public bool? Force { get { return this.ForceOption.Value; } set { this.ForceOption = new Option<bool?>(value); } }

    /// <summary>
    /// Used to track the state of GapLimit
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<int?> GapLimitOption { get; private set; }

    /// <summary>
    /// Gets or Sets GapLimit
    /// </summary>
    [JsonPropertyName("gap_limit")]
    public int? GapLimit { get { return this.GapLimitOption.Value; } set { this.GapLimitOption = new Option<int?>(value); } }

    /// <summary>
    /// Used to track the state of Mnemonic
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<string?> MnemonicOption { get; private set; }

    /// <summary>
    /// Gets or Sets Mnemonic
    /// </summary>
    [JsonPropertyName("mnemonic")]
    public string? Mnemonic { get { return this.MnemonicOption.Value; } set { this.MnemonicOption = new Option<string?>(value); } }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Unset and null optional values both print as empty text.
        StringBuilder sb = new StringBuilder();
        sb.Append("class CreateWalletRequest {\n");
        sb.Append("  Network: ").Append(Network).Append("\n");
        sb.Append("  ArkServer: ").Append(ArkServer).Append("\n");
        sb.Append("  ArkServerAccessToken: ").Append(ArkServerAccessToken).Append("\n");
        sb.Append("  BirthdayHeight: ").Append(BirthdayHeight).Append("\n");
        sb.Append("  ChainSource: ").Append(ChainSource).Append("\n");
        sb.Append("  Force: ").Append(Force).Append("\n");
        sb.Append("  GapLimit: ").Append(GapLimit).Append("\n");
        sb.Append("  Mnemonic: ").Append(Mnemonic).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // An unset BirthdayHeight skips the check. One set to null also passes, because comparing
        // a null int? with 0 yields false.
        if (this.BirthdayHeightOption.IsSet && this.BirthdayHeight < 0)
        {
            yield return new ValidationResult("Invalid value for BirthdayHeight, must be a value greater than or equal to 0.", new [] { "BirthdayHeight" });
        }

        // The upper bound is inclusive, so 100000 passes and 100001 fails. A null GapLimit passes,
        // as above.
        if (this.GapLimitOption.IsSet && this.GapLimit > 100000)
        {
            yield return new ValidationResult("Invalid value for GapLimit, must be a value less than or equal to 100000.", new [] { "GapLimit" });
        }

        // The lower bound is inclusive, so 0 passes and -1 fails. A given value can break at most
        // one of the two bounds, so only one GapLimit message appears.
        if (this.GapLimitOption.IsSet && this.GapLimit < 0)
        {
            yield return new ValidationResult("Invalid value for GapLimit, must be a value greater than or equal to 0.", new [] { "GapLimit" });
        }
    }
}
