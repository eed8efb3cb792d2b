/*
 * Shared keyboard routing for modal text-style cell renderers. For each key,
 * ShouldGridTryToHandlePreviewKeyDown returns true to let the grid try to handle it, or false to
 * leave it to the cell editor. Derived renderers supply the TextBox whose caret and selection
 * steer the arrow and F2 cases. Some branches also act directly: they start edits on Back, Delete
 * and IME input, move the current cell on Enter, or reposition the caret and mark the event
 * handled. Keys no branch matches go to the base renderer's decision.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Shared;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CustomCellTypes {
    public abstract class ModalRendererBase<T> : GridVirtualizingCellRenderer<T> where T : FrameworkElement, new()
    {
        protected abstract TextBox TextBox { get; }

        protected override bool ShouldGridTryToHandlePreviewKeyDown(KeyEventArgs e)
        {
            bool flag2 = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;
            bool flag3 = (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0;
            // When Ctrl is held and no edit is in progress, the key is offered to the grid before
            // any per-key handling.
            if (flag2 && !CurrentCell.IsEditing)
                return true;
            var key = e.Key;
            // Keys up to Delete in the Key enum are checked by the switch. Members of that range
            // that are not listed, such as Escape, or that break out, fall through to the base
            // decision.
            if (key <= Key.Delete)
            {
                switch (key) {
                    // Back and Delete both start an edit and then leave the key to the editor, so
                    // the first press already changes the text.
                    case Key.Back:
                        CurrentCell.BeginEdit(true);
                        return false;
                    case Key.Tab:
                        return true;
                    case Key.LineFeed:
                    case Key.Clear:
                        break;
                    // Shift or AcceptsReturn keeps Enter in the editor. Otherwise the event is
                    // marked handled for non-TextBox cell types and for TextBox cells not in edit
                    // mode. The current cell then moves right when there is no grid control or
                    // EnterKeyBehaviour differs from its default value, and moves down otherwise.
                    case Key.Return:
                        if (CurrentStyle.AcceptsReturn || flag3)
                        {
                            return false;
                        }

                        if (CurrentStyle != null)
                        {
                            IGridCellRenderer renderer = CurrentCell.Renderer;
                            if (renderer != null)
                            {
                                GridDataStyleInfo gridDataStyleInfo = renderer.CurrentStyle.ModelStyle as GridDataStyleInfo;
                                if (gridDataStyleInfo != null && gridDataStyleInfo.CellIdentity.TableCellType != GridDataTableCellType.TextBox)
                                {
                                    e.Handled = true;
                                }
                                else if (gridDataStyleInfo != null && gridDataStyleInfo.CellIdentity.TableCellType == GridDataTableCellType.TextBox && !CurrentCell.IsEditing)
                                {
                                    e.Handled = true;
                                }
                            }
                        }

                        if (GridControl == null)
                        {
                            CurrentCell.MoveRight();
                            return true;
                        }

                        if (GridControl.Model.Options.EnterKeyBehaviour != default(GridCellEnterKeyPressBehaviors))
                        {
                            CurrentCell.MoveRight();
                            return true;
                        }

                        CurrentCell.MoveDown();
                        return true;
                    // Home and End belong to the editor while editing and go to the grid
                    // otherwise.
                    case Key.End:
                    case Key.Home:
                        if (CurrentCell.IsEditing)
                        {
                            return false;
                        }

                        return true;
                    // While editing, Shift+Left stays in the editor, and Ctrl+Left with the caret
                    // at 0 is swallowed. A caret at 0 with no selection hands the key to the grid.
                    // With all text selected, the selection collapses to the start and the editor
                    // keeps the key. Any other position stays in the editor, so "123" with caret 2
                    // just moves the caret.
                    case Key.Left: {
                        if (CurrentCell.IsEditing)
                        {
                            if (flag3)
                            {
                                return false;
                            }
                            if (flag2 && !(TextBox.CaretIndex > 0))
                            {
                                e.Handled = true;
                                return false;
                            }

                            TextBox textBox2 = TextBox;
                            if (textBox2 != null)
                            {
                                if (textBox2.CaretIndex == 0 && textBox2.SelectionLength == 0)
                                {
                                    e.Handled = true;
                                    return true;
                                }

                                if (!(textBox2.SelectionLength == textBox2.Text.Length))
                                {
                                    return false;
                                }

                                textBox2.CaretIndex = 0;
                                e.Handled = true;
                                return false;
                            }
                        }

                        return true;
                    }
                    // Up and Down always go to the grid, even during an edit.
                    case Key.Up:
                        return true;
                    // Mirrors Left, except that a caret at 0 with no selection stays in the
                    // editor. The grid gets the key only when the caret already sits at the end,
                    // such as caret 3 in "123". A full selection collapses to the end, and
                    // Ctrl+Right at the end is swallowed.
                    case Key.Right: {
                        if (CurrentCell.IsEditing)
                        {
                            if (flag3)
                            {
                                return false;
                            }

                            if (flag2 && !(TextBox.CaretIndex < TextBox.Text.Length))
                            {
                                e.Handled = true;
                                return false;
                            }

                            TextBox textBox3 = TextBox;
                            if (textBox3 != null)
                            {
                                if (textBox3.CaretIndex == 0 && textBox3.SelectionLength == 0)
                                {
                                    return false;
                                }

                                if (textBox3.SelectionLength == textBox3.Text.Length)
                                {
                                    textBox3.CaretIndex = textBox3.Text.Length;
                                    e.Handled = true;
                                    return false;
                                }

                                if (textBox3.CaretIndex == textBox3.Text.Length)
                                {
                                    return true;
                                }

                                return false;
                            }
                        }
                        return true;
                    }
                    case Key.Down:
                        return true;
                    case Key.Delete:
                        CurrentCell.BeginEdit(true);
                        return false;
                }
            }
            else if (key == Key.F2)
            {
                // While editing with the whole text selected, F2 collapses the selection to the
                // end and is consumed. In any other state it falls through to the base decision.
                var textBox = TextBox;
                if (textBox != null && CurrentCell.IsEditing && textBox.SelectionLength == textBox.Text.Length)
                {
                    textBox.CaretIndex = textBox.Text.Length;
                    e.Handled = true;
                    return false;
                }
            }
            else if (key == Key.ImeProcessed)
            {
                // IME input on a cell that is not editing starts an edit and clears the old text,
                // so the composed characters replace the value. The key is then offered to the
                // grid in every case.
                if (!CurrentCell.IsEditing)
                {
                    CurrentCell.BeginEdit();
                    TextBox textBox4 = TextBox;
                    if (textBox4.Text != string.Empty)
                    {
                        textBox4.Text = string.Empty;
                    }
                }
                return true;
            }
            return base.ShouldGridTryToHandlePreviewKeyDown(e);
        }
    }
}
