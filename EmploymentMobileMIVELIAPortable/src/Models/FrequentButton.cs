/*
 * Stores a menu button as an SQLite row keyed by an auto-incremented _id column, with a click
 * count, display details and the menu type it belongs to.
 */
using Employment.Mobile.Base.Portable;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class FrequentButton
  {
    [AutoIncrement, PrimaryKey, Column("_id")]
    public long Id { get; set; }
    public long Clicks { get; set; }
    public string Name { get; set; }
    public string Action { get; set; }
    public string IconCode { get; set; }
    public string Color { get; set; }
    public MenuType JobSeekerType { get; set; }
  }
}
