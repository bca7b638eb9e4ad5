/*
 * Gathers each fixed set of string codes for statuses, kinds and event names into its own nested
 * static class, so code can compare stored values against shared constants instead of repeating
 * literals. Every group offers an All property that yields each of its codes in declaration order,
 * which suits validating input or filling a list. Every group except the event codes also has a
 * GetText method that turns a code into Chinese display text. Adding a code means updating the
 * constant, All and GetText together, or the new value will be missing from the list and will
 * display as unknown. Several groups reuse the same strings, such as "Pending", so a stored code
 * only has meaning together with the group it belongs to.
 */
using System.Collections.Generic;

namespace CyroDex.Core.Commons;

/// <summary>
/// 全局常量定义
/// </summary>
public class GlobalConstants
{
    /// <summary>
    /// 代理节点在线状态
    /// </summary>
    public static class AgentStatus
    {
        /// <summary>
        /// The constant's string is the code itself and is compared by value. Renaming the constant
        /// is harmless, but changing its string changes which existing values All and GetText
        /// recognise.
        /// </summary>
        public const string Online = "Online";   // 在线
        /// <summary>
        /// All is expression-bodied, so it builds a fresh collection of these codes on every read.
        /// Nothing a caller does with one result can alter what a later read returns.
        /// </summary>
        public const string Offline = "Offline";   // 离线

        /// <summary>
        /// 所有代理节点在线状态
        /// </summary>
        public static IEnumerable<string> All => [Online, Offline];

        /// <summary>
        /// 根据代理节点在线状态获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // A switch on const strings matches by exact, case-sensitive equality. For example,
            // "online" or a null source matches no arm and falls to the discard arm, which returns
            // "[未知]" (unknown) instead of throwing.
            return source switch
            {
                Online => "在线",
                Offline => "离线",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 部署状态
    /// </summary>
    public static class DeployStatus
    {
        /// <summary>
        /// "Pending" here is the same string as OrderStatus.Pending, ItemStatus.Pending and
        /// TicketStatus.Pending, and "Succeeded" equals ItemStatus.Succeeded. Constants from
        /// different groups therefore compare equal, and only the context decides the meaning.
        /// </summary>
        public const string Pending = "Pending";         // 等待部署
        public const string Skipped = "Skipped";         // 跳过部署
        public const string Succeeded = "Succeeded";     // 部署成功
        public const string Failed = "Failed";           // 部署失败

        /// <summary>
        /// 所有部署状态
        /// </summary>
        public static IEnumerable<string> All => [Pending, Skipped, Succeeded, Failed];

        /// <summary>
        /// 根据部署状态获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // The same input can give different text depending on the group:
            // DeployStatus.GetText("Pending") returns "等待部署", while OrderStatus.GetText("Pending")
            // returns "待支付".
            return source switch
            {
                Pending => "等待部署",
                Skipped => "跳过部署",
                Succeeded => "部署成功",
                Failed => "部署失败",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 证书订单类型
    /// </summary>
    public static class OrderType
    {
        /// <summary>
        /// There are two order kinds. The labels from GetText are longer than the short comments
        /// here, because both add the word for certificate.
        /// </summary>
        public const string Purchase = "Purchase";    // 购买
        public const string Renewal = "Renewal";      // 续费

        /// <summary>
        /// 所有证书订单类型
        /// </summary>
        public static IEnumerable<string> All => [Purchase, Renewal];

        /// <summary>
        /// 根据证书订单类型获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // Purchase maps to "购买证书" and Renewal to "证书续费". Any other string, including one that
            // differs only in letter case, yields "[未知]".
            return source switch
            {
                Purchase => "购买证书",
                Renewal => "证书续费",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 证书订单支付方式
    /// </summary>
    public static class PaymentMethod
    {
        /// <summary>
        /// These codes are distinct from AlipayTradeStatus and WeChatPayTradeState. They say which
        /// channel was chosen, not how a trade on that channel stands.
        /// </summary>
        public const string Alipay = "Alipay";       // 支付宝支付
        public const string WeChatPay = "WeChatPay"; // 微信支付

        /// <summary>
        /// 所有证书订单支付方式
        /// </summary>
        public static IEnumerable<string> All => [Alipay, WeChatPay];


        /// <summary>
        /// 根据证书订单支付方式获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // Unlike every other group, the fallback here is "[未设置]" (not set) rather than "[未知]".
            // A null or unrecognised payment method therefore displays as not set.
            return source switch
            {
                Alipay => "支付宝",
                WeChatPay => "微信支付",
                _ => "[未设置]",
            };
        }
    }

    /// <summary>
    /// 证书订单状态
    /// </summary>
    public static class OrderStatus
    {
        /// <summary>
        /// There are four order states. The GetText labels match the inline comments word for word,
        /// and no state shares a label with another.
        /// </summary>
        public const string Pending = "Pending";       // 待支付
        public const string Paid = "Paid";             // 已支付
        public const string Cancelled = "Cancelled";   // 已取消
        public const string Refunded = "Refunded";     // 已退款

        /// <summary>
        /// 所有证书订单状态
        /// </summary>
        public static IEnumerable<string> All => [Pending, Paid, Cancelled, Refunded];

        /// <summary>
        /// 根据证书订单状态获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // OrderStatus.GetText("Succeeded") returns "[未知]": that string is valid in
            // DeployStatus and ItemStatus but is not one of this group's codes.
            return source switch
            {
                Pending => "待支付",
                Paid => "已支付",
                Cancelled => "已取消",
                Refunded => "已退款",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 证书子表状态
    /// </summary>
    public static class ItemStatus
    {
        /// <summary>
        /// This group defines only two states, pending and succeeded; it has no failed code. All
        /// therefore yields exactly these two strings.
        /// </summary>
        public const string Pending = "Pending";     // 待处理
        public const string Succeeded = "Succeeded"; // 已完成

        /// <summary>
        /// 所有证书子表状态
        /// </summary>
        public static IEnumerable<string> All => [Pending, Succeeded];

        /// <summary>
        /// 根据证书子表状态获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // A value from DeployStatus such as "Failed" is not matched here and displays as
            // "[未知]".
            return source switch
            {
                Pending => "待处理",
                Succeeded => "已完成",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 支付宝交易状态
    /// </summary>
    public static class AlipayTradeStatus
    {
        /// <summary>
        /// The values are upper-case, underscore-separated codes that must match exactly. A trade
        /// status string in any other casing or spelling is not recognised by GetText and shows
        /// "[未知]".
        /// </summary>
        public const string WAIT_BUYER_PAY = "WAIT_BUYER_PAY";     // 交易创建，等待买家付款
        public const string TRADE_CLOSED = "TRADE_CLOSED";         // 未付款交易超时关闭，或支付完成后全额退款
        public const string TRADE_SUCCESS = "TRADE_SUCCESS";       // 交易支付成功
        public const string TRADE_FINISHED = "TRADE_FINISHED";     // 交易结束，不可退款

        /// <summary>
        /// 所有支付宝交易状态
        /// </summary>
        public static IEnumerable<string> All => [WAIT_BUYER_PAY, TRADE_CLOSED, TRADE_SUCCESS, TRADE_FINISHED];

        /// <summary>
        /// 根据支付宝交易状态获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // The display texts repeat the inline comments of the four constants. For example,
            // TRADE_CLOSED covers both the timeout and the full-refund case, and GetText does not
            // tell them apart.
            return source switch
            {
                WAIT_BUYER_PAY => "交易创建，等待买家付款",
                TRADE_CLOSED => "未付款交易超时关闭，或支付完成后全额退款",
                TRADE_SUCCESS => "交易支付成功",
                TRADE_FINISHED => "交易结束，不可退款",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 微信支付交易状态
    /// </summary>
    public static class WeChatPayTradeState
    {
        /// <summary>
        /// No member here maps these states onto OrderStatus values, and SUCCESS and REFUND are not
        /// OrderStatus codes. Any comparison between a trade state and an order status has to
        /// translate between the two explicitly.
        /// </summary>
        public const string SUCCESS = "SUCCESS";   // 支付成功
        public const string REFUND = "REFUND";     // 转入退款
        public const string NOTPAY = "NOTPAY";     // 未支付
        public const string CLOSED = "CLOSED";     // 已关闭

        /// <summary>
        /// 所有微信支付交易状态
        /// </summary>
        public static IEnumerable<string> All => [SUCCESS, REFUND, NOTPAY, CLOSED];

        /// <summary>
        /// 根据微信支付交易状态获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // The matching is case-sensitive, so "success" falls through to "[未知]"; only the exact
            // upper-case codes listed get a label.
            return source switch
            {
                SUCCESS => "支付成功",
                REFUND => "转入退款",
                NOTPAY => "未支付",
                CLOSED => "已关闭",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 附件关联目标类型
    /// </summary>
    public static class TargetType
    {
        /// <summary>
        /// TicketInfo and TicketReply let an attachment belong either to the ticket itself or to a
        /// single reply on it. The two are separate codes with separate labels.
        /// </summary>
        public const string Announcement = "Announcement";   // 系统公告
        public const string HelpDocument = "HelpDocument";   // 帮助文档
        public const string TicketInfo = "TicketInfo";       // 工单信息
        public const string TicketReply = "TicketReply";     // 工单回复

        /// <summary>
        /// 所有附件关联目标类型
        /// </summary>
        public static IEnumerable<string> All => [Announcement, HelpDocument, TicketInfo, TicketReply];

        /// <summary>
        /// 根据附件关联目标类型获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // Each of the four target kinds gets a label matching its inline comment; any other
            // target string shows "[未知]".
            return source switch
            {
                Announcement => "系统公告",
                HelpDocument => "帮助文档",
                TicketInfo => "工单信息",
                TicketReply => "工单回复",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 附件上传后的类型
    /// </summary>
    public static class AttachmentType
    {
        /// <summary>
        /// These two constants have no inline comments; their display texts come only from GetText
        /// below: Picture is "图片" and Document is "文档".
        /// </summary>
        public const string Picture = "Picture";
        public const string Document = "Document";

        /// <summary>
        /// 所有附件上传后的类型
        /// </summary>
        public static IEnumerable<string> All => [Picture, Document];

        /// <summary>
        /// 根据附件上传后的类型获取文字
        /// </summary>
        public static string GetText(string source)
        {
            return source switch
            {
                Picture => "图片",
                Document => "文档",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 上传附件的发送者类型
    /// </summary>
    public static class UploaderType
    {
        /// <summary>
        /// UploaderType and SenderType hold the same two strings with the same labels. A value
        /// stored under one compares equal to the other's constant.
        /// </summary>
        public const string Administrator = "Administrator";  //  系统管理员
        public const string TenantUser = "TenantUser";        //  租户用户

        /// <summary>
        /// 所有上传附件的发送者类型
        /// </summary>
        public static IEnumerable<string> All => [Administrator, TenantUser];

        /// <summary>
        /// 根据上传附件的发送者类型获取文字
        /// </summary>
        public static string GetText(string source)
        {
            return source switch
            {
                Administrator => "管理员",
                TenantUser => "租户用户",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 工单类型
    /// </summary>
    public static class TicketType
    {
        /// <summary>
        /// There are eight categories, with Other as the catch-all. CertificateOrder is a different
        /// string from OrderType's codes, so a ticket category cannot be confused with an order
        /// kind.
        /// </summary>
        public const string Certificate = "Certificate";       // 证书问题
        public const string Credential = "Credential";         // 凭据问题
        public const string Agent = "Agent";                   // 托管节点
        public const string CertificateOrder = "CertificateOrder"; // 订单问题
        public const string Payment = "Payment";               // 支付问题
        public const string Account = "Account";               // 账户问题
        public const string Bug = "Bug";                       // 系统故障
        public const string Other = "Other";                   // 其他

        /// <summary>
        /// 所有工单类型
        /// </summary>
        public static IEnumerable<string> All => [
            Certificate, Credential, Agent, CertificateOrder,
            Payment, Account, Bug, Other
        ];

        /// <summary>
        /// 根据工单类型获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // The label for Agent is "托管节点", and Other maps to "其他". A string outside the eight,
            // such as an AttachmentType code, gives "[未知]".
            return source switch
            {
                Certificate => "证书问题",
                Credential => "凭据问题",
                Agent => "托管节点",
                CertificateOrder => "订单问题",
                Payment => "支付问题",
                Account => "账户问题",
                Bug => "系统故障",
                Other => "其他",
                _ => "[未知]"
            };
        }
    }

    /// <summary>
    /// 工单状态
    /// </summary>
    public static class TicketStatus
    {
        /// <summary>
        /// All lists the five states in declaration order. "Pending" is shared with other groups,
        /// while "InProgress", "Waiting", "Resolved" and "Closed" appear only in this group.
        /// </summary>
        public const string Pending = "Pending";    // 等待处理
        public const string InProgress = "InProgress";   // 工单处理中
        public const string Waiting = "Waiting";    // 等待用户补充
        public const string Resolved = "Resolved";  // 已解决，等待确认
        public const string Closed = "Closed";   // 工单已关闭
        /// <summary>
        /// 所有工单状态
        /// </summary>
        public static IEnumerable<string> All => [Pending, InProgress, Waiting, Resolved, Closed];

        /// <summary>
        /// 根据工单状态获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // Each label repeats its inline comment; for example, Resolved displays as "已解决，等待确认".
            return source switch
            {
                Pending => "等待处理",
                InProgress => "工单处理中",
                Waiting => "等待用户补充",
                Resolved => "已解决，等待确认",
                Closed => "工单已关闭",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 工单回复、消息接收者类型
    /// </summary>
    public static class SenderType
    {
        /// <summary>
        /// The strings and labels are identical to those of UploaderType, so either group's GetText
        /// gives the same text for the same input.
        /// </summary>
        public const string Administrator = "Administrator";  //  系统管理员
        public const string TenantUser = "TenantUser";        //  租户用户

        /// <summary>
        /// 所有工单回复、消息接收者类型
        /// </summary>
        public static IEnumerable<string> All => [Administrator, TenantUser];

        /// <summary>
        /// 根据工单回复、消息接收者类型获取文字
        /// </summary>
        public static string GetText(string source)
        {
            return source switch
            {
                Administrator => "管理员",
                TenantUser => "租户用户",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 租户消息
    /// </summary>
    public static class MessageType
    {
        /// <summary>
        /// 通知
        /// </summary>
        public const string Notice = "Notice";

        /// <summary>
        /// 警告
        /// </summary>
        public const string Alert = "Alert";

        /// <summary>
        /// 待办
        /// </summary>
        public const string Todo = "Todo";

        /// <summary>
        /// 结果
        /// </summary>
        public const string Result = "Result";

        /// <summary>
        /// 所有消息类型
        /// </summary>
        public static IEnumerable<string> All => [Notice, Alert, Todo, Result];

        /// <summary>
        /// 根据消息类型获取文字
        /// </summary>
        public static string GetText(string source)
        {
            return source switch
            {
                Notice => "通知提醒",
                Alert => "风险提醒",
                Todo => "待处理事项",
                Result => "操作结果",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 租户消息的级别
    /// </summary>
    public static class MessageLevel
    {
        /// <summary>
        /// 信息
        /// </summary>
        public const string Info = "Info";

        /// <summary>
        /// 成功
        /// </summary>
        public const string Success = "Success";

        /// <summary>
        /// 警告
        /// </summary>
        public const string Warning = "Warning";

        /// <summary>
        /// 错误
        /// </summary>
        public const string Error = "Error";

        /// <summary>
        /// 所有消息级别
        /// </summary>
        public static IEnumerable<string> All => [Info, Success, Warning, Error];

        /// <summary>
        /// 根据消息级别获取文字
        /// </summary>
        public static string GetText(string source)
        {
            // Each level maps to the word in its summary. Passing a MessageType code such as
            // "Alert" falls to "[未知]" because this group uses different strings.
            return source switch
            {
                Info => "信息",
                Success => "成功",
                Warning => "警告",
                Error => "错误",
                _ => "[未知]",
            };
        }
    }

    /// <summary>
    /// 站内信事件编码
    /// </summary>
    public static class MessageEventCode
    {
        /// <summary>
        /// 证书购买已支付
        /// </summary>
        public const string CertificatePurchasePaid = "CertificatePurchasePaid";

        /// <summary>
        /// 证书首签已成功
        /// </summary>
        public const string CertificateFirstIssued = "CertificateFirstIssued";

        /// <summary>
        /// 证书续费成功
        /// </summary>
        public const string CertificateRenewalSucceeded = "CertificateRenewalSucceeded";

        /// <summary>
        /// 证书订阅距离到期 30 天
        /// </summary>
        public const string CertificateSubscriptionExpiring30 = "CertificateSubscriptionExpiring30";

        /// <summary>
        /// 证书订阅距离到期 7 天
        /// </summary>
        public const string CertificateSubscriptionExpiring7 = "CertificateSubscriptionExpiring7";

        /// <summary>
        /// 证书订阅距离到期 1 天
        /// </summary>
        public const string CertificateSubscriptionExpiring1 = "CertificateSubscriptionExpiring1";

        /// <summary>
        /// 证书订阅已到期
        /// </summary>
        public const string CertificateSubscriptionExpired = "CertificateSubscriptionExpired";

        /// <summary>
        /// 证书续期存在风险
        /// </summary>
        public const string CertificateUpdateExpiringRisk = "CertificateUpdateExpiringRisk";

        /// <summary>
        /// 证书续期失败并到期
        /// </summary>
        public const string CertificateUpdateExpired = "CertificateUpdateExpired";

        /// <summary>
        /// 证书首签最终失败
        /// </summary>
        public const string CertificateFirstIssueFailed = "CertificateFirstIssueFailed";

        /// <summary>
        /// 证书首签成功但部署失败
        /// </summary>
        public const string CertificateDeployFailed = "CertificateDeployFailed";

        /// <summary>
        /// 托管节点离线
        /// </summary>
        public const string AgentOffline = "AgentOffline";

        /// <summary>
        /// 凭证绑定不可用
        /// </summary>
        public const string AgentBindingUnavailable = "AgentBindingUnavailable";

        /// <summary>
        /// 工单收到回复
        /// </summary>
        public const string TicketReplyReceived = "TicketReplyReceived";

        /// <summary>
        /// 所有站内信事件编码
        /// </summary>
        public static IEnumerable<string> All =>
        [
            CertificatePurchasePaid,
            CertificateFirstIssued,
            CertificateRenewalSucceeded,
            CertificateSubscriptionExpiring30,
            CertificateSubscriptionExpiring7,
            CertificateSubscriptionExpiring1,
            CertificateSubscriptionExpired,
            CertificateUpdateExpiringRisk,
            CertificateUpdateExpired,
            CertificateFirstIssueFailed,
            CertificateDeployFailed,
            AgentOffline,
            AgentBindingUnavailable,
            TicketReplyReceived
        ];
    }
}
