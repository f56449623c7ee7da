/*
 * Holds fixed English messages and a table of progress window texts for each language, keyed by
 * culture tag. GetProgressTexts looks up a tag while ignoring case. It falls back to the first
 * entry, en-US, when the tag is null or not in the table, and the ordered dictionary keeps that
 * first entry fixed. ProgressTexts bundles the window title and the two status lines that the
 * progress presenter shows, one for preparing and one for the Windows Installer step. The message
 * constants are used for error boxes that appear before setup exits.
 */
using System;
using System.Collections.Generic;

namespace DYMO.ID.Installer.Bootstrapper;

internal static class UiStrings
{
    public const string MessageBoxTitle = "DYMO ID";
    /// <summary>
    /// Shown when neither the single package check nor the package map matches the machine's native
    /// architecture.
    /// </summary>
    public const string ArchitectureMismatchMessage =
        "This installer cannot run on this processor architecture. Setup will now exit.";
    /// <summary>
    /// Shown when the main MSI is detected as Obsolete, after which setup exits with -1.
    /// </summary>
    public const string GenuineDowngradeMessage = "A newer version of DYMO ID is already installed. Setup will now exit.";

    public const string LanguageWindowTitle = "DYMO ID Setup";
    public const string LanguagePrompt = "Select the setup language:";
    public const string OkButton = "OK";
    public const string CancelButton = "Cancel";

    /// <summary>
    /// Keys compare without regard to case, so 'de-de' finds the de-DE entry. en-US must stay
    /// first, because GetAt(0) uses it as the fallback. fr-FR and fr-CA carry identical texts.
    /// </summary>
    private static readonly OrderedDictionary<string, ProgressTexts> ProgressTextsByLanguage =
        new(StringComparer.OrdinalIgnoreCase)
        {
            ["en-US"] = new(
                "DYMO ID Setup",
                "Preparing installation...",
                "Processing Windows Installer..."),
            ["cs-CZ"] = new(
                "Instalace DYMO ID",
                "Příprava instalace...",
                "Zpracování Instalační služby systému Windows..."),
            ["da-DK"] = new(
                "Installation af DYMO ID",
                "Forbereder installation...",
                "Behandler Windows Installer..."),
            ["de-DE"] = new(
                "DYMO ID-Setup",
                "Installation wird vorbereitet...",
                "Windows Installer wird ausgeführt..."),
            ["es-ES"] = new(
                "Instalación de DYMO ID",
                "Preparando la instalación...",
                "Procesando Windows Installer..."),
            ["fi-FI"] = new(
                "DYMO ID -asennus",
                "Valmistellaan asennusta...",
                "Windows Installer on käynnissä..."),
            ["fr-FR"] = new(
                "Installation de DYMO ID",
                "Préparation de l'installation...",
                "Traitement de Windows Installer en cours..."),
            ["fr-CA"] = new(
                "Installation de DYMO ID",
                "Préparation de l'installation...",
                "Traitement de Windows Installer en cours..."),
            ["hu-HU"] = new(
                "DYMO ID telepítő",
                "Telepítés előkészítése...",
                "A Windows Installer feldolgozása folyamatban..."),
            ["it-IT"] = new(
                "Installazione di DYMO ID",
                "Preparazione dell'installazione in corso...",
                "Elaborazione di Windows Installer in corso..."),
            ["nb-NO"] = new(
                "Installasjon av DYMO ID",
                "Forbereder installasjonen...",
                "Behandler Windows Installer..."),
            ["nl-NL"] = new(
                "DYMO ID-installatie",
                "Installatie wordt voorbereid...",
                "Windows Installer wordt verwerkt..."),
            ["pl-PL"] = new(
                "Instalator DYMO ID",
                "Przygotowywanie instalacji...",
                "Przetwarzanie Instalatora Windows..."),
            ["pt-BR"] = new(
                "Instalação do DYMO ID",
                "Preparando a instalação...",
                "Processando o Windows Installer..."),
            ["pt-PT"] = new(
                "Configuração do DYMO ID",
                "A preparar a instalação...",
                "A processar o Windows Installer..."),
            ["sk-SK"] = new(
                "Inštalácia DYMO ID",
                "Príprava inštalácie...",
                "Spracúva sa Inštalátor systému Windows..."),
            ["sv-SE"] = new(
                "Installation av DYMO ID",
                "Förbereder installationen...",
                "Bearbetar Windows Installer..."),
            ["tr-TR"] = new(
                "DYMO ID Kurulumu",
                "Kurulum hazırlanıyor...",
                "Windows Installer işleniyor...")
        };

    /// <summary>
    /// For example, 'sv-se' returns the sv-SE texts, while null or 'ja-JP' returns the en-US texts.
    /// </summary>
    public static ProgressTexts GetProgressTexts(string? languageTag)
    {
        return languageTag is not null && ProgressTextsByLanguage.TryGetValue(languageTag, out var texts)
            ? texts
            : ProgressTextsByLanguage.GetAt(0).Value;
    }
}

/// <summary>
/// Positional record whose constructor order is the title, then the preparing status, then the
/// installer status, and every table entry follows that order.
/// </summary>
internal sealed record ProgressTexts(
    string WindowTitle,
    string PreparingInstallation,
    string ProcessingWindowsInstaller);
