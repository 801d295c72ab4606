using System;
namespace JaltaVan.VALTETIA.Optimizers.Core {
  /// <summary>
  /// Event when iteration is done
  /// </summary>
  public delegate void IterationDoneEventHandler(object sender, EventArgs e);
}
