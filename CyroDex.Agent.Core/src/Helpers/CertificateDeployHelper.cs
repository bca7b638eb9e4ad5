/*
 * Deploys the certificates in a deploy snapshot onto existing IIS HTTPS bindings and returns one
 * report item for each binding target. For each target it looks up the certificate by id, then the
 * site, then a matching HTTPS binding. It skips the target when the binding already carries the
 * target thumbprint and the store still holds that certificate with a private key. Otherwise it
 * validates the PEM, adds the chain to the LocalMachine CA store and the leaf with its key to
 * LocalMachine My, repoints the binding, commits, and re-reads IIS to verify.
 */
using Microsoft.Web.Administration;
using CyroDex.Core.Helper;
using CyroDex.Core.Models;
using System.Security.Cryptography.X509Certificates;

namespace CyroDex.Agent.Core.Helpers;

public static class CertificateDeployHelper
{
    // 将快照中的证书部署到IIS绑定
    public static List<DeployReportItem> ApplySnapshot(DeploySnapshot snapshot)
    {
        // A null snapshot throws to the caller. Every later error is caught for its own binding,
        // so one bad target does not stop the rest.
        ArgumentNullException.ThrowIfNull(snapshot);

        // Each branch of the loop below adds exactly one item, in the order of snapshot.Bindings,
        // and then moves on.
        var report_items = new List<DeployReportItem>();

        foreach (var binding_target in snapshot.Bindings)
        {
            var report_item = new DeployReportItem
            {
                BindingId = binding_target.BindingId,
                SiteId = binding_target.SiteId,
                SiteName = binding_target.SiteName,
                CertId = binding_target.CertId
            };

            try
            {
                // Certificate ids are compared case-insensitively and the first match wins, so a
                // duplicate CertId in the snapshot is never used.
                var certificate_target = snapshot.Certificates.FirstOrDefault(x =>
                    string.Equals(x.CertId, binding_target.CertId, StringComparison.OrdinalIgnoreCase));

                if (certificate_target is null)
                {
                    report_item.DeployStatus = "Failed";
                    report_item.Message = "未找到目标证书信息";
                    report_items.Add(report_item);
                    continue;
                }

                report_item.VersionId = certificate_target.VersionId;

                // Normalized once here and reused for the skip check, the report and the
                // post-deploy verification.
                var target_thumbprint = CertificateThumbprintHelper.Normalize(certificate_target.Thumbprint);
                report_item.TargetThumbprint = target_thumbprint;

                // A new ServerManager is opened for each binding and disposed when the try block
                // ends, so each target is committed on its own.
                using var server_manager = new ServerManager();

                // Site ids are compared as text, so SiteId "1" matches the site with Id 1 but "01"
                // does not.
                var site = server_manager.Sites.FirstOrDefault(x =>
                    string.Equals(x.Id.ToString(), binding_target.SiteId, StringComparison.OrdinalIgnoreCase));

                if (site is null)
                {
                    report_item.DeployStatus = "Failed";
                    report_item.Message = "未找到站点：SiteId=" + binding_target.SiteId;
                    report_items.Add(report_item);
                    continue;
                }

                // A blank port is reported here with its own message. FindMatchingHttpsBinding
                // would otherwise throw for it.
                if (string.IsNullOrWhiteSpace(binding_target.Port))
                {
                    report_item.DeployStatus = "Failed";
                    report_item.Message = "目标绑定端口不能为空";
                    report_items.Add(report_item);
                    continue;
                }

                var matched_binding = FindMatchingHttpsBinding(site, binding_target);

                // A binding that is gone is reported as Skipped rather than Failed, and nothing is
                // imported.
                if (matched_binding is null)
                {
                    report_item.DeployStatus = "Skipped";
                    report_item.Message = "目标HTTPS绑定已不存在";
                    report_items.Add(report_item);
                    continue;
                }

                var current_thumbprint = CertificateThumbprintHelper.ToNormalizedString(matched_binding.CertificateHash);

                report_item.CurrentThumbprint = current_thumbprint;

                // A matching thumbprint alone is not enough to skip. The store named on the
                // binding (My when none is set) must also hold that certificate with a private
                // key, otherwise the certificate is imported again.
                if (string.Equals(current_thumbprint, target_thumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    using var existing_certificate = CertificateStoreHelper.FindCertificateByThumbprint(
                        target_thumbprint,
                        matched_binding.CertificateStoreName ?? "My");

                    if (existing_certificate is not null && existing_certificate.HasPrivateKey)
                    {
                        report_item.DeployStatus = "Skipped";
                        report_item.Message = "当前绑定已是目标证书，无需部署";
                        report_items.Add(report_item);
                        continue;
                    }
                }

                // Validation throws before any store or binding is touched, so an invalid target
                // leaves IIS unchanged and is reported as Failed.
                ValidateTargetCertificate(certificate_target);

                // The chain goes in before the leaf. An error here also aborts before the binding
                // is changed.
                ImportChainToLocalMachineCaStore(certificate_target.ChainPem);

                using var pfx_certificate = ImportCertificateToLocalMachineMyStore(certificate_target);

                // The hash comes from the instance read back from LocalMachine My, which is why
                // the store name is set to My.
                matched_binding.CertificateHash = pfx_certificate.GetCertHash();
                matched_binding.CertificateStoreName = "My";

                matched_binding.SetAttributeValue("sslFlags", BindingInformationHelper.ParseSslFlagsToInt(binding_target.SslFlags));

                // Nothing in the IIS configuration changes until this commit.
                server_manager.CommitChanges();

                // Runs after the commit, so a mismatch is reported as Failed even though the
                // certificate is already imported and the configuration already saved.
                VerifyBindingAfterDeploy(binding_target.SiteId, binding_target, target_thumbprint);

                report_item.DeployStatus = "Succeeded";
                report_item.Message = "证书部署成功（更新现有绑定）";
                report_items.Add(report_item);
            }
            catch (Exception ex)
            {
                report_item.DeployStatus = "Failed";
                report_item.Message = "证书部署失败：" + ex.Message;
                report_items.Add(report_item);
            }
        }

        return report_items;
    }

    /// <summary>
    /// Returns the first HTTPS binding on the site whose normalized IP, port, trimmed host and
    /// sslFlags all equal the target's. Both ApplySnapshot and VerifyBindingAfterDeploy use it, so
    /// the two calls agree on which binding is meant.
    /// </summary>
    private static Binding? FindMatchingHttpsBinding(Site site, BindingTarget binding_target)
    {
        var target_ip = BindingInformationHelper.NormalizeIpAddress(binding_target.IpAddress);
        var target_port = (binding_target.Port ?? "").Trim();
        var target_host = (binding_target.Host ?? "").Trim();
        var target_ssl_flags = BindingInformationHelper.ParseSslFlagsToInt(binding_target.SslFlags);

        // Kept here as well as in ApplySnapshot, because VerifyBindingAfterDeploy calls this
        // method without that earlier check.
        if (string.IsNullOrWhiteSpace(target_port))
        {
            throw new InvalidOperationException("目标绑定端口不能为空。");
        }

        return site.Bindings.FirstOrDefault(x =>
        {
            if (!string.Equals(x.Protocol, "https", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var (ip_address, port, host) = BindingInformationHelper.ParseBindingInformation(x.BindingInformation);

            if (!string.Equals(
                    BindingInformationHelper.NormalizeIpAddress(ip_address),
                    target_ip,
                    StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!string.Equals(port, target_port, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!string.Equals(host, target_host, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var current_ssl_flags_text = BindingInformationHelper.GetSslFlags(x);

            // 仅识别标准 HTTPS 语义：
            // - null(0) : 标准 HTTPS 绑定
            // - SniEnable(1) : SNI HTTPS 绑定
            // 其他 sslFlags 组合一律不视为可替换目标，
            // 避免破坏 ClientCertificate / CentralCertificateStore / DisableHTTP2 等高级配置。
            if (current_ssl_flags_text is not ("0" or "1"))
            {
                return false;
            }

            // The flags must also equal the target's. A target with flags 1 never replaces a
            // binding whose flags are "0", and the reverse holds too.
            return BindingInformationHelper.ParseSslFlagsToInt(current_ssl_flags_text) == target_ssl_flags;
        });
    }

    /// <summary>
    /// Returns a certificate from LocalMachine My that has a private key, and the caller disposes
    /// it. An existing copy is reused and only its friendly name is refreshed. Otherwise the PEM
    /// certificate and key are exported to PFX and reloaded with MachineKeySet and PersistKeySet,
    /// so the key is kept in the machine key store before the certificate is added.
    /// </summary>
    private static X509Certificate2 ImportCertificateToLocalMachineMyStore(CertificateTarget item)
    {
        using var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadWrite);

        var target_thumbprint = CertificateThumbprintHelper.Normalize(item.Thumbprint);
        var friendly_name = BuildCertificateFriendlyName(item);

        // 同证书复用
        var existing_certificate = store.Certificates.FirstOrDefault(x =>
            x.HasPrivateKey &&
            string.Equals(
                CertificateThumbprintHelper.Normalize(x.Thumbprint),
                target_thumbprint,
                StringComparison.OrdinalIgnoreCase));

        if (existing_certificate is not null)
        {
            TrySetFriendlyName(existing_certificate, friendly_name);
            return existing_certificate;
        }

        X509Certificate2? pem_certificate = null;
        X509Certificate2? pfx_certificate = null;

        try
        {
            pem_certificate = X509Certificate2.CreateFromPem(
                item.CertPem.AsSpan(),
                item.PrivateKeyPem.AsSpan());

            TrySetFriendlyName(pem_certificate, friendly_name);

            var pfx_bytes = pem_certificate.Export(X509ContentType.Pfx);

            pfx_certificate = X509CertificateLoader.LoadPkcs12(
                pfx_bytes,
                password: null,
                keyStorageFlags:
                    X509KeyStorageFlags.MachineKeySet |
                    X509KeyStorageFlags.PersistKeySet);

            TrySetFriendlyName(pfx_certificate, friendly_name);

            store.Add(pfx_certificate);

            // 重新从 store 取回，确保拿到的是最终落到证书存储中的实例
            var imported = store.Certificates.FirstOrDefault(x =>
                x.HasPrivateKey &&
                string.Equals(
                    CertificateThumbprintHelper.Normalize(x.Thumbprint),
                    target_thumbprint,
                    StringComparison.OrdinalIgnoreCase));

            if (imported is null)
            {
                throw new InvalidOperationException("证书导入后未找到有效私钥。");
            }

            TrySetFriendlyName(imported, friendly_name);
            return imported;
        }
        finally
        {
            // Only the temporary PEM and PFX instances are disposed. The returned instance comes
            // from the store collection and is separate from them.
            pfx_certificate?.Dispose();
            pem_certificate?.Dispose();
        }
    }

    /// <summary>
    /// The first non-blank value is used, in this order: FriendlyName, then CertId, then the
    /// normalized thumbprint. For example, FriendlyName "  " with CertId " abc " gives "abc".
    /// </summary>
    private static string BuildCertificateFriendlyName(CertificateTarget item)
    {
        if (!string.IsNullOrWhiteSpace(item.FriendlyName))
        {
            return item.FriendlyName.Trim();
        }

        if (!string.IsNullOrWhiteSpace(item.CertId))
        {
            return item.CertId.Trim();
        }

        return CertificateThumbprintHelper.Normalize(item.Thumbprint);
    }

    /// <summary>
    /// Setting the friendly name is best-effort. Any exception is swallowed, so a rename failure
    /// never fails a deployment.
    /// </summary>
    private static void TrySetFriendlyName(X509Certificate2 certificate, string friendly_name)
    {
        if (certificate is null || string.IsNullOrWhiteSpace(friendly_name))
        {
            return;
        }

        try
        {
            certificate.FriendlyName = friendly_name.Trim();
        }
        catch
        {
        }
    }


    /// <summary>
    /// Adds each PEM certificate in the chain whose thumbprint is not yet in LocalMachine CA. A
    /// blank chain, or one with no certificates, returns before the store is opened.
    /// </summary>
    private static void ImportChainToLocalMachineCaStore(string chain_pem)
    {
        if (string.IsNullOrWhiteSpace(chain_pem))
        {
            return;
        }

        var chain_collection = new X509Certificate2Collection();
        chain_collection.ImportFromPem(chain_pem.AsSpan());

        if (chain_collection.Count == 0)
        {
            return;
        }

        using var store = new X509Store(StoreName.CertificateAuthority, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadWrite);

        foreach (var certificate in chain_collection)
        {
            var normalized_thumbprint = CertificateThumbprintHelper.Normalize(certificate.Thumbprint);

            var existing_certificate = store.Certificates.FirstOrDefault(x =>
                string.Equals(
                    CertificateThumbprintHelper.Normalize(x.Thumbprint),
                    normalized_thumbprint,
                    StringComparison.OrdinalIgnoreCase));

            if (existing_certificate is null)
            {
                store.Add(certificate);
            }
        }
    }

    /// <summary>
    /// Requires a non-blank certificate PEM and key PEM, a declared thumbprint equal to the PEM's
    /// real thumbprint, and the current local time inside the certificate's validity period.
    /// </summary>
    private static void ValidateTargetCertificate(CertificateTarget item)
    {
        if (string.IsNullOrWhiteSpace(item.CertPem))
        {
            throw new InvalidOperationException("目标证书 cert_pem 不能为空。");
        }

        if (string.IsNullOrWhiteSpace(item.PrivateKeyPem))
        {
            throw new InvalidOperationException("目标证书 private_key_pem 不能为空。");
        }

        using var certificate = X509Certificate2.CreateFromPem(item.CertPem.AsSpan());

        var certificate_thumbprint = CertificateThumbprintHelper.Normalize(certificate.Thumbprint);
        var target_thumbprint = CertificateThumbprintHelper.Normalize(item.Thumbprint);

        if (!string.Equals(certificate_thumbprint, target_thumbprint, StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException("目标证书 thumbprint 与 cert_pem 实际内容不一致。");
        }

        var now = DateTime.Now;

        if (now < certificate.NotBefore)
        {
            throw new InvalidOperationException($"目标证书尚未生效：NotBefore={certificate.NotBefore:yyyy-MM-dd HH:mm:ss}");
        }

        // The check is inclusive at NotAfter, so a certificate whose NotAfter equals the current
        // time counts as expired.
        if (now >= certificate.NotAfter)
        {
            throw new InvalidOperationException($"目标证书已过期：NotAfter={certificate.NotAfter:yyyy-MM-dd HH:mm:ss}");
        }
    }

    /// <summary>
    /// 部署后校验 (验证绑定证书是否部署成功)
    /// </summary>
    private static void VerifyBindingAfterDeploy(string site_id, BindingTarget binding_target, string target_thumbprint)
    {
        // A fresh ServerManager reads back the committed configuration instead of the in-memory
        // objects that were edited.
        using var server_manager = new ServerManager();

        var site = server_manager.Sites.FirstOrDefault(x =>
            string.Equals(x.Id.ToString(), site_id, StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException("部署后校验失败：未找到站点 SiteId=" + site_id);

        var matched_binding = FindMatchingHttpsBinding(site, binding_target)
            ?? throw new InvalidOperationException("部署后校验失败：未找到匹配的 HTTPS 绑定。");

        var actual_thumbprint = CertificateThumbprintHelper.ToNormalizedString(matched_binding.CertificateHash);

        if (!string.Equals(actual_thumbprint, target_thumbprint, StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException("部署后校验失败：IIS 绑定证书与目标证书不一致。");
        }
    }
}
