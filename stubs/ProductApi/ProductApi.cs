// Stand-in for the Nokia Product API (PAPI), a COM API: its interfaces and enums as this plug-in calls them.
// The phone behind them is simulated by Nokia.PhoneSimulator.SimulatedPhone.
using System.Collections;
using Nokia.ProductApi.ProductInformation;
using Nokia.ProductApi.Security;

namespace Nokia.ProductApi.Product
{
    /// <summary>The connected product.</summary>
    public interface IProduct
    {
        ProductInformation ProductInformation { get; }

        object CallControl { get; }

        object TaFramework { get; }

        TaSecurity TaSecurity { get; }

        object EnergyManagement { get; }

        object FirmwareUpdate { get; }
    }

    public interface ProductInformation
    {
        ProductDetection ProductDetection { get; }

        ProductInfo ProductInfo { get; }
    }
}

namespace Nokia.ProductApi.ProductInformation
{
    public enum EnumInfoSerialNumber
    {
        ISerialNumber_Imei
    }

    public enum EnumInfoVersion2
    {
        IVersion_Fota
    }

    public enum EnumInfoProduction
    {
        IProduction_Eac
    }

    public interface ProductDetection
    {
        ProductDetectionInformation ProductDetectionInformation { get; }
    }

    public interface IProductDetection3 : ProductDetection
    {
        string ParseSwVersion(string swVersion);
    }

    public interface ProductDetectionInformation
    {
        string SwVersion { get; }
    }

    public interface IProductDetectionInformation3 : ProductDetectionInformation
    {
        string ProductCode { get; }

        string Type { get; }

        string HwId { get; }
    }

    public interface ProductInfo
    {
        string ReadSerialNumber(EnumInfoSerialNumber serialNumber);

        string ReadVersion2(EnumInfoVersion2 version);

        string ReadProductionInfo(EnumInfoProduction productionInfo);
    }

    public interface IProductInfo8 : ProductInfo
    {
        RofsVersions ReadRofsVersions();
    }

    /// <summary>A collection of <see cref="RofsVersion"/>.</summary>
    public interface RofsVersions : IEnumerable
    {
    }

    public interface RofsVersion
    {
        int Id { get; }

        string Version { get; }
    }
}

namespace Nokia.ProductApi.CallControl
{
    public interface ICallControl2
    {
        Sim Sim { get; }
    }

    public interface Sim
    {
        string ReadImsi();
    }
}

namespace Nokia.ProductApi.Framework
{
    public enum EnumVariantVersionCompareResult
    {
        VVersionCompareResult_Smaller,

        VVersionCompareResult_Equal,

        VVersionCompareResult_Bigger
    }

    public interface TaConfiguration
    {
        string GetString(string query);
    }

    public interface ITaDataPackageControl2
    {
        EnumVariantVersionCompareResult CompareVariantVersions(string firstVersion, string secondVersion);
    }

    public interface ITaFramework4
    {
        TaConfiguration TaApiConfiguration { get; }
    }

    public interface ITaFramework8 : ITaFramework4
    {
        ITaDataPackageControl2 TaDataPackageControl { get; }

        void AddSearchPath(string path);

        void SetFlashProgrammerSearchPath(string path);
    }
}

namespace Nokia.ProductApi.Security
{
    public interface TaSecurity
    {
        SimLock SimLock { get; }
    }

    public interface SimLock
    {
        int CheckRdCertification();
    }
}

namespace Nokia.ProductApi.EnergyManagement
{
    public enum EnumEnergyManagementChargerStatus
    {
        Unknown,

        NotConnected,

        ConnectedWithNormalCable
    }

    public interface IEnergyManagement
    {
        object EnergyManagementCharging { get; }
    }

    public interface BatteryBar
    {
        int Remaining { get; }

        int Maximum { get; }
    }

    public interface IEnergyManagementCharging5
    {
        BatteryBar GetBatteryBar();

        EnumEnergyManagementChargerStatus GetChargerStatus();
    }
}

namespace Nokia.ProductApi.Firmware
{
    public enum EnumFirmwareUpdateRecoveryUserResponse
    {
        EnumFirmwareUpdateRecoveryUserResponseContinue,

        EnumFirmwareUpdateRecoveryUserResponseStop
    }

    public enum EnumFirmwareUpdateRecoveryUserActionType
    {
        EnumFirmwareUpdateRecoveryUserActionTypeSwitchOffOn,
        EnumFirmwareUpdateRecoveryUserActionTypeCustomerCareActionConfirmation,
        EnumFirmwareUpdateRecoveryUserActionTypeCompanyCareActionConfirmation,
        EnumFirmwareUpdateRecoveryUserActionTypeInfo,
        EnumFirmwareUpdateRecoveryUserActionTypeProductTypeUpdated,
        EnumFirmwareUpdateRecoveryUserActionTypeInvalidMaterialId,
        EnumFirmwareUpdateRecoveryUserActionTypeCapacityLimitationCustomerCare,
        EnumFirmwareUpdateRecoveryUserActionTypeCertificationFailed,
        EnumFirmwareUpdateRecoveryUserActionTypeEngineRestoreInfo,
        EnumFirmwareUpdateRecoveryUserActionTypeMemoryCorrupted,
        EnumFirmwareUpdateRecoveryUserActionTypeLanguageNotSupported,
        EnumFirmwareUpdateRecoveryUserActionTypeLanguageSwitchNotSupported,
        ReviveCase2,
        RecoveryCableCommunicationFaultCase2,
        RecoveryVascoFault,
        RecoveryCableCommunicationFaultCase3,
        RecoveryCableCommunicationFaultCase4,
        ReviveCase4Retry,
        RecoveryCableCommunicationFaultCase5,
        ReviveCase4ExitFlashing,
        RecoveryPf1RetryInstruction,
        RecoveryPf3RetryInstruction,
        RecoveryPf1RemoveInstruction,
        RecoveryPf3RemoveInstruction
    }

    /// <summary>The list of flash files of a data package.</summary>
    public interface IFlashingFiles3
    {
    }

    public delegate void FirmwareUpdateProgressEventHandler(string message, int currentProgress, int totalProgress);

    public delegate void FirmwareUpdateUserActionRequestEventHandler(int userActionType);

    /// <summary>The firmware update of the product.</summary>
    public interface IFirmwareUpdate7
    {
        event FirmwareUpdateProgressEventHandler OnProgressEvent;

        event FirmwareUpdateUserActionRequestEventHandler OnUserActionRequest;

        void Start();

        IFlashingFiles3 GetFlashingFiles(string vplPath);

        void ProgramPhone(IFlashingFiles3 flashingFiles);

        void RecoverPhone(IFlashingFiles3 flashingFiles, bool useProgramPhoneData);

        void SetUserResponse(EnumFirmwareUpdateRecoveryUserResponse userResponse);

        void Stop();

        void FinalizeProgramming();
    }
}
