/*
 * Static helpers for list views and for the dynamic group screens. The address lookups scan a
 * ListView for the first item whose Tag matches resource address markers and return its index, or
 * -1. GetCmdletParamCustomFilter calls GetCmdletParamCustom once per supported attribute, in a
 * fixed order, and joins the clauses it gets back with -and into one filter string.
 * GetIncludeRecipientsFilter works the other way round: it reads an existing filter and rebuilds
 * the recipient type part from the clauses it finds. The remaining extension methods keep list
 * items unique, undo address edits and convert strings.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Mail;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;
using LordeTro.ExchangeTasks.Models;
using LordeTro.ExchangeTasks.Models.RulesWizard;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Shared.Domain.ActiveDirectory;

namespace LordeTro.ExchangeTasks
{
    public static class Helpers
    {
        /// <summary>
        /// Returns the index of the first item tagged as an external address or an external reply
        /// address. A null or empty list, or a list with no match, gives -1. Each item's Tag is
        /// read with ToString, so every item must carry a Tag.
        /// </summary>
        public static int FindExternalAddress(ListView listViewObject)
        {
            if (listViewObject == null)
                return -1;

            if (listViewObject.Items.Count < 1)
                return -1;

            foreach (ListViewItem item in listViewObject.Items)
            {
                if (item.Tag.ToString() == Resources.EXTERNAL_ADDRESS || item.Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS)
                {
                    return item.Index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same scan as FindExternalAddress, but it also accepts the internal reply address tag.
        /// The first of the three tags in list order wins, so an internal reply item listed before
        /// an external one is the one returned.
        /// </summary>
        public static int FindPrimaryAddress(ListView listViewObject)
        {
            if (listViewObject == null)
                return -1;

            if (listViewObject.Items.Count == 0)
                return -1;

            foreach (ListViewItem item in listViewObject.Items)
            {
                if (item.Tag.ToString() == Resources.EXTERNAL_ADDRESS || item.Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS || item.Tag.ToString() == Resources.INTERNAL_REPLY_ADDRESS)
                {
                    return item.Index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Both headers are lowered before comparing, so "Sales" and "SALES" count as the same
        /// group. A null list or a null header gives false, and a list with no groups gives true.
        /// </summary>
        public static bool IsGroupUnique(this ListView listViewObject, string groupHeader)
        {
            if (listViewObject == null || groupHeader == null)
                return false;

            if (listViewObject.Groups.Count == 0)
                return true;

            foreach (ListViewGroup group in listViewObject.Groups)
            {
                if (group.Header.ToLower() == groupHeader.ToLower())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each attribute adds at most one clause, built from the first condition that matches it.
        /// Clauses are joined with -and, and any clause holding -or is put in parentheses so the
        /// -and covers the whole set of alternatives. Example: a Department clause A -or B and a
        /// Company clause C give (A -or B) -and C. An empty result means no matching condition had
        /// a value.
        /// </summary>
        public static string GetCmdletParamCustomFilter(DynamicGroupRule ruleDynamic)
        {

            string paramRules = string.Empty;

            var rules = new List<string>();

            //State
            string item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_STATE, "StateOrProvince", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Department
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_DEPARTMENT, "Department", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Company
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_COMPANY, "Company", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom1
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM1, "CustomAttribute1", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom2
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM2, "CustomAttribute2", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom3
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM3, "CustomAttribute3", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom4
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM4, "CustomAttribute4", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom5
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM5, "CustomAttribute5", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom6
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM6, "CustomAttribute6", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom7
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM7, "CustomAttribute7", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom8
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM8, "CustomAttribute8", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom9
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM9, "CustomAttribute9", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom10
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM10, "CustomAttribute10", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom11
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM11, "CustomAttribute11", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom12
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM12, "CustomAttribute12", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom13
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM13, "CustomAttribute13", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom14
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM14, "CustomAttribute14", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Custom15
            item = GetCmdletParamCustom(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM15, "CustomAttribute15", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);
            //Recipient Type
            item = GetCmdletParamCustom("RecipientType", "RecipientType", ruleDynamic);
            if (!string.IsNullOrEmpty(item)) rules.Add(item);

            foreach (var rule in rules)
            {
                if (!string.IsNullOrEmpty(paramRules)) paramRules += " -and ";

                if (rule.Contains("-or"))
                {
                    paramRules += string.Format("({0})", rule);
                }
                else
                {
                    paramRules += rule;
                }
            }

            return paramRules;
        }

        /// <summary>
        /// Finds the first condition whose DefaultValueText equals ruleConditionType and turns its
        /// comma-separated Value into one clause per piece, joined with -or. The loop stops at that
        /// first match whether or not it has a value, so later conditions of the same type are
        /// never read. No match, or a match with no value, gives an empty string.
        /// </summary>
        private static string GetCmdletParamCustom(string ruleConditionType, string conditionName, DynamicGroupRule ruleDynamic)
        {
            string paramRule = "";
            foreach (var condition in ruleDynamic.Conditions)
            {
                if (condition.DefaultValueText != ruleConditionType)
                    continue;

                if (!condition.HasValue)
                    break;

                // Pieces are not trimmed, so the value "a, b" yields a second piece that starts
                // with a space.
                var conditionValues = condition.Value.Split(new[] { ',' });
                foreach (var conditionValue in conditionValues)
                {
                    // A piece holding * or ? uses the like operator text from resources; any other
                    // piece uses the equals text. For example, "Sal*" gets like while "Sales" gets
                    // equals.
                    var isLikeParam = conditionValue.Contains("*") || conditionValue.Contains("?");
                    var separator = string.IsNullOrEmpty(paramRule) ? "" : " -or ";
                    // Single quotes are doubled so that a value such as O'Neil stays inside its
                    // quoted string as O''Neil.
                    var escapedValue = conditionValue.Replace("'", "''");

                    // The resource operator text goes between the attribute name and the value,
                    // and the format adds the closing quote and parenthesis after the value.
                    paramRule += string.Format("{0}({1}{2}{3}')", separator, conditionName, isLikeParam ? Resources.DYNAMIC_CONDITION_LIKE : Resources.DYNAMIC_CONDITION_EQUALS, escapedValue);
                }
                break;
            }

            return paramRule;
        }


        /// <summary>
        /// Null or empty input returns an empty string. Each known recipient clause found in the
        /// input is copied to the output in a fixed order (contacts, groups, resource mailboxes,
        /// mail users, user mailboxes) and joined with -or, whatever its order in the input.
        /// Example: (RecipientType -eq 'UserMailbox') -or (RecipientType -eq 'MailContact') becomes
        /// (RecipientType -eq 'MailContact') -or (RecipientType -eq 'UserMailbox').
        /// </summary>
        public static string GetIncludeRecipientsFilter(string currentDlQueryFilter)
        {
            string filters = "";

            var filtersList = new List<string>();
            if (string.IsNullOrEmpty(currentDlQueryFilter))
            {
                return filters;
            }

            if (currentDlQueryFilter.IndexOf(@"(RecipientType -eq 'MailContact')") > -1)
            {
                filtersList.Add(@"(RecipientType -eq 'MailContact')");
            }

            // The group clause is added only when all four group types appear. If any one of them
            // is missing, none of the group types reach the output.
            if (currentDlQueryFilter.IndexOf(@"(RecipientType -eq 'MailUniversalDistributionGroup')") > -1 &&
                currentDlQueryFilter.IndexOf(@"(RecipientType -eq 'MailUniversalSecurityGroup')") > -1 &&
                currentDlQueryFilter.IndexOf(@"(RecipientType -eq 'MailNonUniversalGroup')") > -1 &&
                currentDlQueryFilter.IndexOf(@"(RecipientType -eq 'DynamicDistributionGroup')") > -1)
            {
                filtersList.Add(@"(RecipientType -eq 'MailUniversalDistributionGroup') -or (RecipientType -eq 'MailUniversalSecurityGroup') -or (RecipientType -eq 'MailNonUniversalGroup') -or (RecipientType -eq 'DynamicDistributionGroup')");
            }

            if (currentDlQueryFilter.IndexOf(@"(RecipientType -eq 'UserMailbox') -and (ResourceMetaData -like 'ResourceType:*')") > -1)
            {
                // The resource mailbox pair is wrapped in extra parentheses so that it stays a
                // single term when joined with -or.
                filtersList.Add(@"((RecipientType -eq 'UserMailbox') -and (ResourceMetaData -like 'ResourceType:*'))");
            }

            if (currentDlQueryFilter.IndexOf(@"(RecipientType -eq 'MailUser')") > -1)
            {
                filtersList.Add(@"(RecipientType -eq 'MailUser')");
            }

            // A plain UserMailbox clause is added only when it appears outside the resource form.
            // The resource pattern contains the plain one, so without this check the plain clause
            // would be added as well.
            if (currentDlQueryFilter.Replace(@"(RecipientType -eq 'UserMailbox') -and (ResourceMetaData -like 'ResourceType:*')", "").IndexOf(@"(RecipientType -eq 'UserMailbox')") > -1)
            {
                filtersList.Add(@"(RecipientType -eq 'UserMailbox')");
            }


            foreach (var filterItem in filtersList)
            {
                if (!string.IsNullOrEmpty(filters)) filters += " -or ";

                filters += filterItem;
            }


            return filters;
        }
        /// <summary>
        /// Adds an item whose Tag is the object's id, unless an item with that id (compared
        /// without case) is already listed.
        /// </summary>
        public static void AddIfNotExists(this ListView.ListViewItemCollection items, string text, string id, int imageIndex)
        {
            foreach (ListViewItem item in items)
            {
                if (item.Tag != null && string.Equals(item.Tag.ToString(), id, StringComparison.OrdinalIgnoreCase))
                    return;
            }

            items.Add(new ListViewItem { Text = text, Tag = id, ImageIndex = imageIndex });
        }

        /// <summary>
        /// True when no other item of the named group has the same text (compared without case);
        /// the item at index itself is not counted.
        /// </summary>
        public static bool IsUniqueInList(this ListView listViewObject, string text, int index, string groupName)
        {
            // Items with no group are never counted, so text shared with an ungrouped item still
            // counts as unique.
            foreach (ListViewItem item in listViewObject.Items)
            {
                if (item.Index != index && item.Group != null && item.Group.Name == groupName && string.Equals(item.Text, text, StringComparison.OrdinalIgnoreCase))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Takes back a refused address edit: a new address (still showing its placeholder text)
        /// is removed, an existing one gets its previous text back.
        /// </summary>
        public static void RevertAddressEdit(this ListViewItem item, string previousText)
        {
            // The placeholder text marks an address that was never saved, and comparing against it
            // decides between removing the item and restoring its text.
            if (previousText == Resources.EMAIL_ADDRESS_NEW_SMTP)
                item.Remove();
            else
                item.Text = previousText;
        }

        /// <summary>
        /// "True"/"False" (any case) as a bool; anything else, null included, as null.
        /// </summary>
        public static bool? ToNullableBool(this string value)
        {
            bool result;
            return bool.TryParse(value, out result) ? result : (bool?)null;
        }

        /// <summary>
        /// The last part of a path-like object name, as AdFunctions.GetShortObjectName gives it.
        /// </summary>
        public static string GetShortObjectName(this string longName, char separator)
        {
            return AdFunctions.GetShortObjectName(longName, separator);
        }
    }
}
