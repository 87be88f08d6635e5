/*
 * Classifies a client interaction type as a verification report, returning true only for
 * ReadyToRevise and ReadyToDailyRevise.
 */
using CryptoPortal.Logic.Enums;

namespace CryptoPortal.Logic.Extensions;

public static class ClientInteractionTypeExtensions
{
    public static bool IsVerificationReport(this ClientInteractionType clientInteractionType) => 
        clientInteractionType is ClientInteractionType.ReadyToRevise or ClientInteractionType.ReadyToDailyRevise;
}
